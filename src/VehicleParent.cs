/*
 * Models the player's car with two loops. Each Update turns the axes and buttons named by
 * ControlScript's statics into accelInput, steer, gear, drive and brake, handles reset and
 * respawn, and sets the engine sound. Each FixedUpdate applies those values to the WheelColliders,
 * using each wheel's CarWheelColScript flags. It then measures speed against the ground under the
 * wheels through the norm transform, adds air control and boost, and turns drifting and airtime
 * into score and boost. OnTriggerStay and power_get only set flags that FixedUpdate and Update
 * pick up later.
 */
using System;
using UnityEngine;

// The player's car: reads the controls through ControlScript's statics, drives its wheel
// colliders, and reports its motion, stunts and boost to the camera, HUD, wheels and water.
[System.Serializable]
public class VehicleParent : MonoBehaviour {
	public WheelCollider[] wheels;
	public Transform norm;
	public bool singleAxle;
	public float torque = 700;
	public float brakeTorque = 3000;
	public float maxSteer = 30;
	public int gears = 5;
	public float topSpeed = 50;
	public AudioSource engine;
	public AudioSource hitSource;
	public bool hasEngine = true;
	public float minPitch = 0.5f;
	public float maxPitch = 1.5f;
	public float camZoom;
	public float camAngleChange;
	public bool camRoll;
	public bool rollCrash;
	public Vector3 camForward;
	public Vector3 camBack;
	public float density = 1;
	public float airControl = 3;
	public float boostPower = 1;
	public float boostBurnRate = 1;

	/// <summary>
	/// These fields are runtime state, left out of serialization. The boost meter starts full at 1.
	/// </summary>
	[NonSerialized] public bool autoShift = true;
	[NonSerialized] public int boostType;
	[NonSerialized] public float volumeFactor = 1;
	[NonSerialized] public bool ignition = true;
	[NonSerialized] public float accelInput;
	[NonSerialized] public float accelConstant;
	[NonSerialized] public float steer;
	[NonSerialized] public float drive;
	[NonSerialized] public float brake;
	[NonSerialized] public int gear;
	[NonSerialized] public bool ebrakeButton;
	[NonSerialized] public float forwardSpeed;
	[NonSerialized] public float sideSpeed;
	[NonSerialized] public float upSpeed;
	[NonSerialized] public float velMag;
	[NonSerialized] public Vector3 otherVelocity;
	[NonSerialized] public bool oneGrounded;
	[NonSerialized] public Vector3 normalAverage = Vector3.up;
	[NonSerialized] public float slip;
	[NonSerialized] public bool inWater;
	[NonSerialized] public float boost = 1;
	[NonSerialized] public float tempBoost;
	[NonSerialized] public bool boosting;
	[NonSerialized] public int boostChain;
	[NonSerialized] public bool drifting;
	[NonSerialized] public bool crashing;
	[NonSerialized] public float driftDist;
	[NonSerialized] public float airDistance;
	[NonSerialized] public float airHeight;
	[NonSerialized] public float tempScore;
	[NonSerialized] public float score;
	[NonSerialized] public float spawnTime;
	/// <summary>
	/// OnTriggerStay sets this during a physics step. The next FixedUpdate copies it into inWater
	/// and clears it, so inWater tells whether any water trigger was touched in the last step.
	/// </summary>
	private bool inWaterStep;
	private float takeOffHeight;

	public virtual void Start (){
		takeOffHeight = transform.position.y;
		if(hasEngine && engine) engine.Play();
	}

	public virtual void Update (){
		spawnTime += ControlScript.delta;
		// Accelerate and gas add and brake subtracts, clamped to -1..1. Holding accelerate and
		// brake together gives 0.
		accelInput = Mathf.Clamp(Input.GetAxis(ControlScript.accelAxisStatic) + Input.GetAxis(ControlScript.gasAxisStatic) - Input.GetAxis(ControlScript.brakeAxisStatic), -1, 1);
		steer = Input.GetAxis(ControlScript.steerAxisStatic);
		ebrakeButton = Input.GetButton(ControlScript.ebrakeButtonStatic);
		drive = 0;
		brake = 0;
		// In automatic mode, zero input at under 1 of forward speed picks neutral. Gear 0 gives no
		// motor torque, because Math.Sign(0) is 0.
		if(autoShift){
			if(accelInput > 0){
				// The gear follows speed: with topSpeed 50 and 5 gears, forwardSpeed 23 gives
				// floor(2.3) + 1 = gear 3, clamped to 1..5.
				gear = Mathf.RoundToInt(Mathf.Clamp(1 + Mathf.Floor(forwardSpeed / topSpeed * gears), 1, gears));
				drive = accelInput;
			}
			else if(accelInput < 0 && forwardSpeed > 1) brake = -accelInput;
			else if(accelInput < 0){
				// A negative input brakes while the car still moves forward faster than 1.
				// Otherwise it picks reverse, and drive stays positive because gear -1 flips the
				// torque sign.
				gear = -1;
				drive = -accelInput;
			}
			else if(Mathf.Abs(forwardSpeed) < 1) gear = 0;
		}
		else{
			// Manual gears step by one per press, between -1 and gears.
			if(Input.GetButtonDown(ControlScript.upShiftButtonStatic)) gear = Math.Min(gear + 1, gears);
			if(Input.GetButtonDown(ControlScript.downShiftButtonStatic)) gear = Math.Max(gear - 1, -1);
			if(accelInput > 0) drive = accelInput;
			else brake = -accelInput;
		}
		accelConstant = ignition ? accelInput : 0;

		if(Input.GetButtonDown(ControlScript.resetButtonStatic)){
			// A reset lifts the car 1 unit and keeps its heading flattened onto the horizontal. If
			// the car points straight up or down that vector is zero, so world forward is used
			// instead.
			Vector3 level = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
			Place(transform.position + Vector3.up, Quaternion.LookRotation(level.sqrMagnitude > 0 ? level : Vector3.forward, Vector3.up));
		}
		if(Input.GetButtonDown(ControlScript.respawnButtonStatic)) Place(ControlScript.spawnPoint, Quaternion.LookRotation(ControlScript.spawnRot, Vector3.up));

		if(hasEngine && engine){
			float through = drive;
			if(oneGrounded){
				float range = topSpeed / gears;
				// On the ground, the pitch follows progress through the current gear's speed band.
				// With topSpeed 50 and 5 gears the band is 10, so gear 3 at speed 23 gives (23 -
				// 20)/10 = 0.3 and a pitch of 0.5 + 1·0.3 = 0.8 before time scaling.
				through = Mathf.Clamp01((Mathf.Abs(forwardSpeed) - range * Mathf.Max(0, gear - 1)) / range);
			}
			engine.pitch = (minPitch + (maxPitch - minPitch) * through) * Time.timeScale;
			// Volume runs from 0.4 at idle to 1.0 at full throttle.
			engine.volume = volumeFactor * (0.4f + 0.6f * drive);
			if(!ignition) engine.Stop();
		}
	}

	void Place(Vector3 position, Quaternion rotation){
		transform.position = position;
		transform.rotation = rotation;
		// Velocities are zeroed so the placed car does not keep its old motion.
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	public virtual void FixedUpdate (){
		float dt = Time.fixedDeltaTime;
		inWater = inWaterStep;
		inWaterStep = false;

		// Motion relative to the ground under the wheels
		bool wasGrounded = oneGrounded;
		oneGrounded = false;
		otherVelocity = Vector3.zero;
		Vector3 normalSum = Vector3.zero;
		float surfaceSpeed = 0;
		foreach(WheelCollider wheel in wheels){
			CarWheelColScript wheelScript = (CarWheelColScript)wheel.GetComponent(typeof(CarWheelColScript));
			WheelHit hit;
			if(wheel.GetGroundHit(out hit)){
				// Ground velocity comes from the first grounded wheel whose hit collider has a
				// rigidbody, so speeds are measured relative to a moving surface.
				if(!oneGrounded && hit.collider.attachedRigidbody) otherVelocity = hit.collider.attachedRigidbody.GetPointVelocity(hit.point);
				oneGrounded = true;
				normalSum += hit.normal;
			}
			if(wheelScript.steered) wheel.steerAngle = steer * maxSteer * (wheelScript.inverseSteer ? -1 : 1);
			if(wheelScript.driven){
				wheel.motorTorque = ignition ? torque * drive * Math.Sign(gear) : 0;
				// Converts wheel rpm to surface speed as rpm·2πr/60. With a 0.45 radius, 600 rpm
				// gives about 28.3. The highest driven wheel counts.
				surfaceSpeed = Mathf.Max(surfaceSpeed, Mathf.Abs(wheel.rpm) * 2 * Mathf.PI * wheel.radius / 60);
			}
			// E-brake wheels get the full brake torque while the button is held; the others get it
			// in proportion to brake.
			wheel.brakeTorque = wheelScript.ebrake && ebrakeButton ? brakeTorque : brakeTorque * brake;
		}
		normalAverage = oneGrounded ? normalSum.normalized : Vector3.up;
		// norm is aligned to the averaged ground normal with the car's forward projected onto it,
		// so forwardSpeed, sideSpeed and upSpeed follow the slope.
		norm.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(transform.forward, normalAverage), normalAverage);
		Vector3 local = norm.InverseTransformDirection(rigidbody.velocity - otherVelocity);
		forwardSpeed = local.z;
		sideSpeed = local.x;
		upSpeed = local.y;
		velMag = (rigidbody.velocity - otherVelocity).magnitude;
		// Slip is how much faster the driven wheels turn than the car moves; it is never negative.
		slip = Mathf.Max(0, surfaceSpeed - velMag);

		// Air control
		if(!oneGrounded) rigidbody.angularVelocity += transform.TransformDirection(new Vector3(Input.GetAxis(ControlScript.flipAxisStatic), Input.GetAxis(ControlScript.steerAxisStatic), -Input.GetAxis(ControlScript.rollAxisStatic))) * airControl * dt;

		// Boost
		bool boostButton = Input.GetButton(ControlScript.boostButtonStatic);
		// Boost types 1, 2 and 4 need a full meter to start but then run until it is empty. Other
		// types start with any boost left. At boostBurnRate 1 the meter drains 0.5 per second, so
		// a full one lasts 2 s.
		if(boostType == 1 || boostType == 2 || boostType == 4) boosting = boostButton && (boosting ? boost > 0 : boost >= 1);
		else boosting = boostButton && boost > 0;
		if(boosting){
			// The push is boostPower times the gravity magnitude as an acceleration, so boostPower
			// 1 pushes forward with one g.
			rigidbody.AddForce(transform.forward * boostPower * -Physics.gravity.y, ForceMode.Acceleration);
			boost = Mathf.Max(0, boost - boostBurnRate * 0.5f * dt);
		}

		// Crashing
		float upright = Vector3.Dot(transform.up, Vector3.up);
		// upright is the cosine of the tilt from vertical, and 0.34 is about 70°. A crash drops
		// the pending stunt, the temporary boost and the chain. The car leaves the crash state
		// only when it is grounded and upright again.
		if(!crashing && upright < 0.34f){
			crashing = true;
			if(hitSource) hitSource.Play();
			driftDist = airDistance = airHeight = tempScore = tempBoost = 0;
			boostChain = 0;
		}
		else if(crashing && oneGrounded && upright >= 0.34f) crashing = false;

		// Stunts
		drifting = oneGrounded && !crashing && Mathf.Abs(sideSpeed) > 5 && velMag > 10;
		if(drifting) driftDist += velMag * dt;
		if(!oneGrounded && !crashing){
			// The takeoff height is taken on the first airborne step, and airHeight is measured
			// from it.
			if(wasGrounded) takeOffHeight = transform.position.y;
			Vector3 level = Vector3.ProjectOnPlane(rigidbody.velocity, Vector3.up);
			airDistance += level.magnitude * dt;
			airHeight = Mathf.Max(airHeight, transform.position.y - takeOffHeight);
		}
		// Drift distance wins while there is any. Otherwise the larger of air distance and air
		// height counts.
		tempScore = driftDist > 0 ? driftDist : Mathf.Max(airDistance, airHeight);
		// For boost types 1 and 3, pending boost is the stunt over 500, capped at 1: a stunt of
		// 250 holds 0.5.
		if(boostType == 1 || boostType == 3) tempBoost = Mathf.Min(1, tempScore / 500);
		// A stunt is banked on the ground once drifting stops. It is multiplied by the chain, so
		// 100 with chain 2 adds 200. Types 1 and 3 then add the pending boost and grow the chain;
		// the others add tempScore/500 directly, capped at a full meter.
		if(oneGrounded && !drifting && tempScore > 0){
			score += tempScore * Mathf.Max(1, boostChain);
			if(boostType == 1 || boostType == 3){
				boost = Mathf.Min(1, boost + tempBoost);
				tempBoost = 0;
				boostChain++;
			}
			else boost = Mathf.Min(1, boost + tempScore / 500);
			driftDist = airDistance = airHeight = tempScore = 0;
		}
	}

	public virtual void OnTriggerStay (Collider other){
		if(other.GetComponent(typeof(WaterScript))) inWaterStep = true;
	}

	public virtual void power_get (float power){
		// Any positive power turns ignition on. Off cuts motor torque and stops the engine sound
		// in Update.
		ignition = power > 0;
	}
}
