/*
 * Serializable data for one mark section: position, normal, tangent, left and right points,
 * intensity and a last index. The constructor sets all the vectors to zero.
 */
using UnityEngine;

[System.Serializable]
public class markSection {
	
	public Vector3 pos;
	public Vector3 normal;
	public Vector4 tangent;
	public Vector3 posl;
	public Vector3 posr;
	public float intensity;
	public int lastIndex;
	
	public markSection() {
		pos = new Vector3 ();
		normal = new Vector3 ();
		tangent = new Vector4 ();
		posl = new Vector3 ();
		posr = new Vector3 ();
	}
}
