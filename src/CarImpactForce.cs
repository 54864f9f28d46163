/*
 * Knocks the car back when projectiles hit it: machine gun rounds give a world-up impulse of
 * 10000, rockets an impulse of 1 along the car's up axis. Each hit also lowers an unclamped power
 * value, which is then sent as power_get.
 */
using UnityEngine;

public class CarImpactForce : MonoBehaviour {
	
	private float power=0.5f;

	// Use this for initialization
	void Start () {
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	
	
	}
	
	
	void OnCollisionEnter(Collision other) {
	
	
		if(other.gameObject.name.Contains("mgun")) {
			
			rigidbody.AddForce(new Vector3(0, 10000, 0), ForceMode.Impulse);
			
			power-=0.02f;
		}
		
		else if(other.gameObject.name.Contains("rl_bullet")) {
			
			
			
			rigidbody.AddForce(transform.TransformDirection(Vector3.up), ForceMode.Impulse);
		
			power-=0.2f;
		
		}
		
		else
			return;
	
		
		gameObject.SendMessage("power_get", power);
		
	}
}
