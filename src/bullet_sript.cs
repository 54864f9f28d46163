/*
 * Pushes the projectile forward once on spawn with a force of 30000, and plays its shot or impact
 * clip when asked.
 */
using UnityEngine;

public class bullet_sript : MonoBehaviour {
	
	public AudioClip ShotClip, ImpactClip;

	// Use this for initialization
	void Start () {

		rigidbody.AddForce(transform.TransformDirection(Vector3.forward)*3*10000);
	}
	
	public void PlayImpactSound()
	{
		audio.PlayOneShot(ImpactClip);
	}
	
	public void PlayShotSound()
	{
		audio.PlayOneShot(ShotClip);
	}
}
