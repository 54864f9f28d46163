/*
 * Runs a vehicle demo scene. Start copies inspector settings (input names, spawn pose, tire-mark
 * settings, units, boost materials) into static fields, which can be read through the class
 * without an instance, and looks up the camera and HUD scripts. OnGUI draws a time-scale slider
 * and, while no vehicle has been chosen, a selection menu. Picking an entry instantiates a prefab
 * from vehicles, applies the shift and boost options to it, and points the camera and HUD at it.
 * Update derives per-frame timing, handles restart, and returns a fallen vehicle to the spawn
 * pose. Spawning uses camScript, which is only set in Start.
 */
using UnityEngine;

[System.Serializable]
public class ControlScript : MonoBehaviour {
	/// <summary>
	/// Frame time in milliseconds, set in every Update; a deltaTime of 0.016 s gives 16.
	/// </summary>
	public static float delta;
	public static float frameDelta;
	/// <summary>
	/// Set in every FixedUpdate as fixedDeltaTime times 100. While the slider sets fixedDeltaTime
	/// to timeScale × 0.01, this equals the time scale, for example 0.5 at half speed.
	/// </summary>
	public static float fixedDelta;
	public bool noMenu;
	public bool noHud;
	/// <summary>
	/// Holds the chosen prefab, not the spawned copy. Once it is non-null the menu is no longer
	/// drawn, so only one vehicle is spawned per scene load.
	/// </summary>
	private GameObject vehicle;
	/// <summary>
	/// -1 means no choice yet. Any other value makes OnGUI spawn vehicles[vehicleIndex] while
	/// vehicle is still null.
	/// </summary>
	private int vehicleIndex = -1;
	/// <summary>
	/// The spawned instance. Update checks only this object against fallLimit.
	/// </summary>
	private GameObject newVehicle;
	private VehicleParent newVehicleScript;
	public GameObject[] vehicles;
	public static Vector3 spawnPoint;
	public Vector3 spawnPointSet = new Vector3(0, 7, 0);
	public static Vector3 spawnRot;
	public Vector3 spawnRotation = Vector3.forward;
	public Transform mainCam;
	public static Transform cam;
	public static CameraScript camScript;
	public GameObject title;
	/// <summary>
	/// Menu options that are copied onto the vehicle when it spawns. boostType cycles from 0 to 4.
	/// </summary>
	private bool automaticShift = true;
	private int boostType;
	public bool useMetricUnits;
	public static bool metricUnits;
	public bool setBoostPower = true;
	public Transform hud;
	public Material[] hudBoostMaterials;
	private HUDScript hudScript;
	public static Material[] boostMaterials;
	public float fallLimit = -300;
	public static Transform tireMark;
	public Transform tireMarkObject;
	public static int tireMarkLength;
	public int tireMarkLengthSet = 100;
	public static int tireMarkQuality;
	public int tireMarkQualitySet = 10;
	public static int tireMarkTime;
	public int tireMarkTimeSet = 10000;

	public string accelAxis = "Accel";
	public string gasAxis = "Gas";
	public string brakeAxis = "Brake";
	public string steerAxis = "Horizontal";
	public string flipAxis = "Vertical";
	public string rollAxis = "Roll";
	public string boostButton = "Boost";
	public string ebrakeButton = "EBrake";
	public string upShiftButton = "UpShift";
	public string downShiftButton = "DownShift";
	public string camAxisX = "CameraX";
	public string camAxisY = "CameraY";
	public string changeCamModeButton = "Camera Mode";
	public string changeCamPosButton = "Camera Pos";
	public string lookBackButton = "Fire2";
	public string resetButton = "Reset";
	public string respawnButton = "Respawn";
	public string restartButton = "Restart";

	/// <summary>
	/// Static copies of the input names above, filled once in Start. Editing the instance strings
	/// afterwards does not change them.
	/// </summary>
	public static string accelAxisStatic;
	public static string gasAxisStatic;
	public static string brakeAxisStatic;
	public static string steerAxisStatic;
	public static string flipAxisStatic;
	public static string rollAxisStatic;
	public static string boostButtonStatic;
	public static string ebrakeButtonStatic;
	public static string upShiftButtonStatic;
	public static string downShiftButtonStatic;
	public static string camAxisXStatic;
	public static string camAxisYStatic;
	public static string changeCamModeButtonStatic;
	public static string changeCamPosButtonStatic;
	public static string lookBackButtonStatic;
	public static string resetButtonStatic;
	public static string respawnButtonStatic;
	public static string restartButtonStatic;

	public virtual void  Start (){
		float FPS = Mathf.Infinity;
		// PlayerPrefs.GetInt returns 0 when the key was never saved. So unless noMenu is set, the
		// first OnGUI call spawns vehicles[0] without a button press.
		vehicleIndex = PlayerPrefs.GetInt("carnum");
		accelAxisStatic = accelAxis;
		gasAxisStatic = gasAxis;
		brakeAxisStatic = brakeAxis;
		steerAxisStatic = steerAxis;
		flipAxisStatic = flipAxis;
		rollAxisStatic = rollAxis;
		boostButtonStatic = boostButton;
		ebrakeButtonStatic = ebrakeButton;
		upShiftButtonStatic = upShiftButton;
		downShiftButtonStatic = downShiftButton;
		camAxisXStatic = camAxisX;
		camAxisYStatic = camAxisY;
		changeCamModeButtonStatic = changeCamModeButton;
		changeCamPosButtonStatic = changeCamPosButton;
		lookBackButtonStatic = lookBackButton;
		resetButtonStatic = resetButton;
		respawnButtonStatic = respawnButton;
		restartButtonStatic = restartButton;
		spawnPoint = spawnPointSet;
		spawnRot = spawnRotation;
		cam = mainCam;
		boostMaterials = hudBoostMaterials;
		metricUnits = useMetricUnits;
		tireMark = tireMarkObject;
		tireMarkLength = tireMarkLengthSet;
		tireMarkQuality = tireMarkQualitySet;
		tireMarkTime = tireMarkTimeSet;
		// With noMenu the title is hidden at once, because the OnGUI menu block that shows it
		// never runs.
		if(noMenu && title) title.SetActive(false);
		// mainCam must carry a CameraScript, because spawning and the noMenu HUD check both use
		// camScript.
		if(cam) camScript = (CameraScript)cam.GetComponent(typeof(CameraScript));
		if(hud) hudScript = (HUDScript)hud.GetComponent(typeof(HUDScript));
		Application.targetFrameRate = (int)FPS;
	}

	public virtual void  Update (){
		delta = Time.deltaTime * 1000;
		frameDelta = Time.deltaTime * 1000;
		// Time.timeScale survives a scene reload, so it is reset to 1 first. Otherwise a slowed or
		// paused scale set by the slider would carry over.
		if(Input.GetButtonDown(restartButton)){
			Time.timeScale = 1;
			Application.LoadLevel(Application.loadedLevel);
		}
		// When the spawned vehicle drops below fallLimit, its pose is set to the spawn point,
		// facing spawnRot with world up. Both velocities are cleared so it does not keep its
		// falling speed.
		if(newVehicle) if(newVehicle.transform.position.y < fallLimit){
			newVehicle.GetComponent<Rigidbody>().MovePosition(spawnPoint);
			newVehicle.GetComponent<Rigidbody>().MoveRotation(Quaternion.LookRotation(spawnRot, Vector3.up));
			newVehicle.GetComponent<Rigidbody>().velocity = Vector3.zero;
			newVehicle.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		// In noMenu mode the HUD turns on once the camera has a target from elsewhere. Because
		// activeSelf is part of the condition, this runs a single time.
		if(hud && noMenu && !noHud && !hud.gameObject.activeSelf && camScript.target){
			hud.gameObject.SetActive(true);
			hudScript.target = camScript.target;
			hudScript.Start();
		}
	}

	public virtual void  FixedUpdate (){
		// Scaled by 100, not by 1000 like delta.
		fixedDelta = Time.fixedDeltaTime * 100;
	}

	public virtual void  OnGUI (){
		// The slider writes timeScale directly, in the range 0 to 1.
		if(!noHud){
			GUI.Label(new Rect(ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.05f)).x, ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.05f)).y, 100, 100), "Time Scale");
			Time.timeScale = GUI.HorizontalSlider(new Rect(ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.1f)).x, ScreenHelper.NormalViewPos(new Vector2(0.02f, 0.1f)).y, ScreenHelper.NormalViewPos(new Vector2(0.1f, 0.01f)).x, 20), Time.timeScale, 0, 1);
			// Scaling fixedDeltaTime with timeScale keeps about 100 physics steps per real second,
			// so slow motion stays smooth; a scale of 0.25 gives 0.0025. At 0 the previous value
			// is kept.
			if(Time.timeScale > 0) Time.fixedDeltaTime = Time.timeScale * 0.01f;
		}
		// Drawn on every GUI event until a vehicle exists. The title is shown again each time.
		if(!vehicle && !noMenu){
			if(title) title.SetActive(true);
			// Positions and sizes are fractions of the screen. Button indices run from 0 to 12, so
			// vehicles must hold at least 13 prefabs in this order.
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.3f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.3f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "RWD Car") && !vehicle) vehicleIndex = 0;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.4f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.4f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "FWD Car") && !vehicle) vehicleIndex = 1;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.5f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.5f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Bike") && !vehicle) vehicleIndex = 2;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.6f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.6f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "MonoWheel") && !vehicle) vehicleIndex = 3;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.7f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.7f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "4WD Truck") && !vehicle) vehicleIndex = 4;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.8f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.35f, 0.8f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Limousine") && !vehicle) vehicleIndex = 5;

			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.3f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.3f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Small Car") && !vehicle) vehicleIndex = 6;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.4f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.4f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Monster Truck") && !vehicle) vehicleIndex = 7;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.5f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.5f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "3 Wheeler #1") && !vehicle) vehicleIndex = 8;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.6f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.6f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "3 Wheeler #2") && !vehicle) vehicleIndex = 9;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.7f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.7f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Dragster") && !vehicle) vehicleIndex = 10;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.8f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.55f, 0.8f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Tank") && !vehicle) vehicleIndex = 11;
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.75f, 0.3f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.75f, 0.3f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.1f, 0.05f)).y), "Double Bus") && !vehicle) vehicleIndex = 12;

			// Only the stored flag is toggled here; it reaches the vehicle at spawn.
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.5f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.5f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.05f)).y), automaticShift? "Auto Shift : On" : "Auto Shift : Off")){
				automaticShift = !automaticShift;
			}
			// 4 wraps back to 0, giving the sequence 0, 1, 2, 3, 4, 0.
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.6f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.6f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.05f)).y), "Boost Type: " + boostType)) boostType = boostType >= 4? 0 : boostType + 1;
			// Any nonzero quality level is treated as High and switches to 0. Level 0 switches to
			// 1.
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.7f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.7f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.05f)).y), QualitySettings.GetQualityLevel() != 0? "Quality: High" : "Quality: Low")) QualitySettings.SetQualityLevel(QualitySettings.GetQualityLevel() != 0 ? 0 : 1);
			// Flips the shared static directly, overriding the useMetricUnits value copied in
			// Start.
			if(GUI.Button(new Rect(ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.8f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.02f, 0.8f)).y, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.04f)).x, ScreenHelper.NormalViewPos(new Vector2 (0.15f, 0.05f)).y), !metricUnits? "Units: Imperial" : "Units: Metric")){
				metricUnits = !metricUnits;
			}

			// Runs in the same OnGUI pass as the click. Setting vehicle first stops later passes
			// from drawing the menu or spawning again.
			if(vehicleIndex != -1){
				vehicle = vehicles[vehicleIndex];
				newVehicle = (GameObject)Instantiate(vehicle);
				// The prefab must have a VehicleParent component, because its fields are written
				// straight away.
				newVehicleScript = (VehicleParent)newVehicle.GetComponent(typeof(VehicleParent));
				newVehicleScript.autoShift = automaticShift;
				newVehicleScript.boostType = boostType;
				// These values are raised to minimums and never lowered. For boostType 2, a burn
				// rate of 2 and a power of 1.5 become 5 and 1.5.
				if(setBoostPower){
					if(boostType == 2){
						newVehicleScript.boostBurnRate = Mathf.Max(5, newVehicleScript.boostBurnRate);
						newVehicleScript.boostPower = Mathf.Max(0.8f, newVehicleScript.boostPower);
					}
					if(boostType == 3) newVehicleScript.boostBurnRate = Mathf.Max(3, newVehicleScript.boostBurnRate);
					if(boostType == 4){
						newVehicleScript.boostBurnRate = Mathf.Max(3, newVehicleScript.boostBurnRate);
						newVehicleScript.boostPower = Mathf.Max(2, newVehicleScript.boostPower);
					}
				}
				// Start is called again so the camera and HUD reinitialise for the new target.
				camScript.target = newVehicle.transform;
				camScript.Start();
				if(hud && !noHud){
					hud.gameObject.SetActive(true);
					hudScript.target = newVehicle.transform;
					hudScript.Start();
				}
				if(title) title.SetActive(false);
			}
		}
	}
}
