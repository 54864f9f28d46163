/*
 * Scales a screen-fraction point to pixels; (0.5, 0.5) gives mid-screen.
 */
using UnityEngine;

[System.Serializable]
public class ScreenHelper : MonoBehaviour {
	public static Vector2 NormalViewPos(Vector2 pos){
		Vector2 finalPos;
		finalPos = new Vector2(pos.x * Screen.width, pos.y * Screen.height);
		return finalPos;
	}
}
