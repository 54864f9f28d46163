/*
 * Runs a computer car's combat each frame. It keeps a power value between 0 and 0.5 and shows it
 * on a power bar. It casts a forward ray and fires two-shot volleys while the ray rests on a
 * collider named frontcol or rearcol. It loses power when projectiles collide with it. Hits and
 * waypoint triggers go out by SendMessage to other components on the same object, and once power
 * runs out the crash flag stops new volleys.
 */
using UnityEngine;
using System.Collections;

public class EnemyCarController : MonoBehaviour  {
	
	
	
	public GameObject fire1;
	public GameObject fire2;
	
	
	public GameObject FireSpawnPoint1;
	public GameObject FireSpawnPoint2;
	public GameObject FireSpawnPoint3;
	public GameObject FireSpawnPoint4;
	
	public GameObject PowerBar;
	
	
	
	/// <summary>
	/// Starts full at 0.5. A machine gun hit costs 0.02 and a rocket 0.2, so three rockets take it
	/// from 0.5 to 0.3, then 0.1, then below zero.
	/// </summary>
	private float power=0.5f;
	
	private bool can_fire;
	
	/// <summary>
	/// Counts the seconds the ray has stayed on a car collider; it returns to zero after each
	/// volley and whenever the ray hits anything else.
	/// </summary>
	private float aimTime;
	
	

	// Use this for initialization
	void Start () {
		
		
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// The clamp runs here, after hits are counted, so power can sit briefly below zero but
		// does not stay there.
		power=Mathf.Clamp(power, 0, 0.5f);
		
		
		PowerBar.transform.localScale = new Vector3(power, PowerBar.transform.localScale.y, PowerBar.transform.localScale.z);
		
		// Maps bar width to a local x position: power 0.5 gives 0, 0.25 gives -0.525 and 0 gives
		// -1.05, so the bar shrinks toward its left end.
		float barX = PowerBar.transform.localScale.x*2.1f - 1.05f;
		
		PowerBar.transform.localPosition = new Vector3(barX, PowerBar.transform.localPosition.y, PowerBar.transform.localPosition.z);
		
		
		
		
		
		
		
		
		//이친구로 차량 감지하면 포격해버림~
		
		RaycastHit hit;
		
        Debug.DrawRay(transform.TransformPoint(Vector3.forward*3),transform.TransformDirection(Vector3.forward) * 100, Color.green); //새트립 시작지점을 설정한다
		
		// The ray starts three local units ahead of the car's origin and reaches 100 units along
		// its forward axis; only the first collider hit counts.
		if (Physics.Raycast(transform.TransformPoint(Vector3.forward*3),transform.TransformDirection(Vector3.forward),out hit,100)) { //검출 거리에 해당하는 100부분을 수정한다
			
			
			
			if(hit.transform !=null) {
				
				
				
				
				if(hit.collider.transform.gameObject.name.Contains("frontcol") || hit.collider.transform.gameObject.name.Contains("rearcol")) {
					
					
					
					aimTime+=Time.deltaTime;
					
					
					
					// With the reset below, volleys start at most once per 0.2 seconds of unbroken
					// contact.
					if(aimTime>=0.2f) {
						
						
						aimTime=0;
						
					
						StartCoroutine("fire1_call");
					}
					
					
					
				}
				
				
				else
					aimTime=0;
				
				
			}
			
		}
		
	}
	
	bool crash;
	
	/// <summary>
	/// Fires two copies of fire1, from spawn points 1 and 2, 0.2 seconds apart. The pitch depends
	/// on the car's name: +2 degrees for long, +1 for white, -1 otherwise. Crash is checked only at
	/// the start, so a volley already under way still completes.
	/// </summary>
	IEnumerator fire1_call() {
		
	
		if(!crash) {
			
			
			//차량의 이름 비교
			if(this.gameObject.name.Contains("long")) {


				
				Instantiate(fire1, FireSpawnPoint1.transform.position, Quaternion.Euler(transform.eulerAngles.x+2, transform.eulerAngles.y, transform.eulerAngles.z));
			
			
				yield return new WaitForSeconds(0.2f);
			
				Instantiate(fire1, FireSpawnPoint2.transform.position, Quaternion.Euler(transform.eulerAngles.x+2, transform.eulerAngles.y, transform.eulerAngles.z));
			
				
			}
			
			
			else if(this.gameObject.name.Contains("white")) {

				
				Instantiate(fire1, FireSpawnPoint1.transform.position, Quaternion.Euler(transform.eulerAngles.x+1, transform.eulerAngles.y, transform.eulerAngles.z));
			
			
				yield return new WaitForSeconds(0.2f);
			
				Instantiate(fire1, FireSpawnPoint2.transform.position, Quaternion.Euler(transform.eulerAngles.x+1, transform.eulerAngles.y, transform.eulerAngles.z));
				
				
			}
			
			else {

				
				Instantiate(fire1, FireSpawnPoint1.transform.position, Quaternion.Euler(transform.eulerAngles.x-1, transform.eulerAngles.y, transform.eulerAngles.z));
			
			
				yield return new WaitForSeconds(0.2f);
			
				Instantiate(fire1, FireSpawnPoint2.transform.position, Quaternion.Euler(transform.eulerAngles.x-1, transform.eulerAngles.y, transform.eulerAngles.z));
			}
			
		}
		
	}
	
	
	
	void OnCollisionEnter(Collision other) {
	
	
		if(other.gameObject.name.Contains("mgun")) {
			
			
			gameObject.SendMessage("ImpactRecoil");
		
			power-=0.02f;
		}
		
		else if(other.gameObject.name.Contains("rl_bullet")) {
			
			gameObject.SendMessage("rljerk");
		
			power-=0.2f;
		
		}
		
		else
			return;
	
	
	
		// Runs after every counted hit, so each hit once power is at or below zero sends crashh
		// again.
		if(power<=0)  {
			
			
			crash = true;
			
			gameObject.SendMessage("crashh");
			
		}
		
		
		
	}
	
	
	/// <summary>
	/// Waypoint triggers become target messages, matched on substrings in the order 2, 3, 1.
	/// </summary>
	void OnTriggerEnter(Collider other) {


		if(other.gameObject.name.Contains("next_target_2")) {

			
			gameObject.SendMessage("sec_target");
			
			
		}

		else if(other.gameObject.name.Contains("next_target_3")) {

			
			gameObject.SendMessage("thi_target");
			
			
		}

		else if(other.gameObject.name.Contains("next_target_1")) {

			
			gameObject.SendMessage("fir_target");
			
			
		}
	}
}
