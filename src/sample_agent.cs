/*
 * Steers a computer car with a NavMeshAgent toward its current waypoint, starting at target1 and
 * switched by waypoint messages. While the car is not hurt, acceleration rises each frame by a
 * step that depends on the car type, up to a cap of 50. The recoil coroutines switch the agent off
 * and zero its acceleration for 0.2 seconds, so the climb starts over after every hit. Once crashh
 * runs, Update keeps the agent off for good.
 */
using UnityEngine;
using System.Collections;

public class sample_agent : MonoBehaviour {
	//이 친구가 검출해서 너가 쫒아가는거야.

	
    //차량의 전체정보를 가져옴
    private Transform target;
	public Transform target1, target2, target3;
    private NavMeshAgent agent; //네비게이션 이동속도 제어
	

	public GameObject WreckagePrefab;
	private GameObject wreckage;
	
	
	
	
	// Use this for initialization
	void Start () {

        target = target1;
		
		//시작 스크립트
        agent = GetComponent("NavMeshAgent") as NavMeshAgent;


	}
	
	
	bool hurt;
	
	public IEnumerator ImpactRecoil() {
		
		hurt=true;
		
		GetComponent<NavMeshAgent>().enabled = false;
		
		agent.acceleration=0;
		
		rigidbody.AddForce(transform.TransformDirection(Vector3.up) / 5, ForceMode.Impulse);
		
		yield return new WaitForSeconds(0.2f);
		
		hurt=false;
			
		// If the car crashed during the wait, Update switches the agent off again on the next
		// frame.
		GetComponent<NavMeshAgent>().enabled = true;

		
	}
	
	bool crash;
	
	
	public void crashh() {
		
		
		 if(!crash) {
			 
		// The wreck is created only on the first call and is parented at the car's origin, so it
		// moves with the car.
		wreckage = Instantiate(WreckagePrefab, transform.position, Quaternion.identity) as GameObject;
       wreckage.transform.parent = gameObject.transform;
       wreckage.transform.localPosition = Vector3.zero;
			 
			 
		 }
		
		crash=true;
		
		
	}
	
	public IEnumerator rljerk() {
		
		
		hurt=true;
		
		GetComponent<NavMeshAgent>().enabled = false;
		
		agent.acceleration=0;
		
		rigidbody.AddForce(transform.TransformDirection(Vector3.up), ForceMode.Impulse);
		
		yield return new WaitForSeconds(0.2f);
		
		hurt=false;
			
		GetComponent<NavMeshAgent>().enabled = true;
		
		
		
	}
	
	public void fir_target() {
		
			 target = target1;
		
	}
	
	public void sec_target() {
		
			 target = target2;
			 
			 
	}
	
	public void thi_target() {

			 target = target3;
			 
	}
	

	
	// Update is called once per frame
	void Update () {
		
		
		
		if(crash) {
			
			hurt = true;
			GetComponent<NavMeshAgent>().enabled = false;
			agent.acceleration=0;
			
		}
	
		if(!hurt) {
			
			
		// The step is per frame, not per second: at 60 frames a second a 0.1 step reaches 50 in
		// about 8.3 seconds. Names that match none of these never gain acceleration.
		if(gameObject.name.Contains("mastang"))
        agent.acceleration = agent.acceleration + 0.08f;

        else if(gameObject.name.Contains("suv"))
			agent.acceleration = agent.acceleration + 0.1f;
			
		else if(gameObject.name.Contains("long"))
			agent.acceleration = agent.acceleration + 0.1f;

		else if(gameObject.name.Contains("white"))
			agent.acceleration = agent.acceleration + 0.1f;

		else if(gameObject.name.Contains("yellow"))
			agent.acceleration = agent.acceleration + 0.1f;

		

        agent.acceleration = Mathf.Clamp(agent.acceleration, 0, 50);
		
		
        //움직임에 대한 제어를 한다
        agent.SetDestination(target.position);
		
		
		}
		
		
		
		
	}
}
