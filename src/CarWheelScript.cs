/*
 * Animates a vehicle's visible wheel from its WheelCollider and handles skid marks, wheel sounds
 * and tire popping. FixedUpdate picks a target spin rate from rpm, motor torque, gear and e-brake
 * state, eases the wheel toward it, and turns sideways slip and forward skid into one smoothed
 * slip value. While that slip is high and the wheel is grounded, FixedUpdate grows a skid-mark
 * mesh under a spawned tire-mark object, one vertex pair per sample, and drives the screech sound.
 * Update snaps the wheel to the ground, runs rim sparks, recomputes camber and moves the wide and
 * vertical helper colliders. PopTire and FixTire switch collider sizes, grip and tire visibility
 * between the intact and popped states, using components that Start caches.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
[Serializable]
public class CarWheelScript : MonoBehaviour {
private float delta;
private float fixedDelta;
public WheelCollider wheelCol;
/// <summary>
/// Yaw offset of this wheel against its parent, set by Main and subtracted from the collider's
/// steer angle in FixedUpdate.
/// </summary>
private float steerDelta;
public Transform car;
private bool skidding;
public bool doesSkid;
private Transform curMark;
private Mesh tireMesh;
/// <summary>
/// Working copies of the current skid-mark mesh. Each sample adds two vertices, two uvs and two
/// colors, and each segment after the first adds six triangle indices.
/// </summary>
private Array tireVerts;
private Array tireTris;
private Array tireuv;
private Array tireCol;
private TireMarkScript curMarkScript;
private MeshFilter curMarkMesh;
/// <summary>
/// Counts down by fixedDelta. A new mark sample is only appended when it reaches exactly zero, and
/// each append resets it to ControlScript.tireMarkQuality.
/// </summary>
private float skidTimer;
private Transform curTireObj;
/// <summary>
/// Alternates the uv pattern of successive vertex pairs.
/// </summary>
private bool curuv;
/// <summary>
/// Index in tireCol of the oldest vertex pair still drawn. It advances by two each time the oldest
/// segment's triangles are dropped.
/// </summary>
private int alphaLength;
private bool fading;
/// <summary>
/// Smoothed skid amount. Above 0.01 the wheel counts as skidding.
/// </summary>
private float slip;
private float forwardSkid;
public AudioSource screech;
private AudioClip screechClip;
private float targetPitch;
private float width;
private float wheelRot;
private float wheelLerp;
/// <summary>
/// Per-second easing rate used to move wheelRot toward wheelLerp.
/// </summary>
private float wheelLerpAmount;
private CarWheelColScript wheelScript;
private WheelEnhance wideEnhance;
private WheelEnhance vertEnhance;
[NonSerialized]
public VehicleParent carScript;
private int tireMarkQuality;
/// <summary>
/// Values 1 and 2 choose a camber formula in Update. Any other value leaves camber alone.
/// </summary>
public int suspensionType;
public float camberFactor;
public bool isSmooth;
public bool popped;
private float poppedRadius;
public Transform tire;
/// <summary>
/// Factor on mark width from how well the wheel's forward axis lines up with the car's velocity.
/// </summary>
private float dirDot;
private Vector3 normDir;
private Vector3 sideDir;
public ParticleSystem spark;
private SparkScript sparkScr;
[NonSerialized]
public Vector3 sparkPos;
[NonSerialized]
public Quaternion sparkRot;
public AudioSource popSound;
public AudioSource hitSnd;
public AudioClip[] tireSnd;
public AudioClip rimSnd;
public AudioClip rimScrape;
private bool wasGrounded;
/// <summary>
/// Accumulated fixedDelta while airborne. Landing only plays hitSnd once it exceeds 50.
/// </summary>
private float airTime;
public CarWheelScript() {
doesSkid = true;
tireVerts = new Array();
tireTris = new Array();
tireuv = new Array();
tireCol = new Array();
targetPitch = 1f;
dirDot = 1f;
}
public virtual void Start() {
wheelScript = ((CarWheelColScript)wheelCol.GetComponent(typeof(CarWheelColScript)));
wideEnhance = ((WheelEnhance)wheelScript.wideCol.GetComponent(typeof(WheelEnhance)));
vertEnhance = ((WheelEnhance)wheelScript.vertCol.GetComponent(typeof(WheelEnhance)));
carScript = ((VehicleParent)car.GetComponent(typeof(VehicleParent)));
tireMarkQuality = ControlScript.tireMarkQuality;
width = wheelScript.width;
poppedRadius = wheelScript.poppedRadius;
if (spark) {
// Detaches the spark holder from its parent and gives its SparkScript this wheel as target.
spark.transform.parent.parent = null;
sparkScr = ((SparkScript)spark.transform.parent.GetComponent(typeof(SparkScript)));
sparkScr.target = transform;
}
// Without a screech source skidding is turned off. The skid branches that use screech without a
// null check all require doesSkid.
if (screech) screechClip = screech.clip; else doesSkid = false;
// Vehicles with fewer than three wheels that are not single-axle get no camber formula.
if ((carScript.wheels.Length < 3) && (!(carScript.singleAxle))) suspensionType = 0;
}
public virtual void FixedUpdate() {
this.fixedDelta = ControlScript.fixedDelta;
skidding = false;
// Floored at zero because the append check below compares skidTimer to exactly 0.
skidTimer = Mathf.Max(0f, skidTimer - fixedDelta);
if (!(wheelCol.isGrounded)) airTime += fixedDelta; else airTime = 0;
var hit = new WheelHit();
wheelCol.GetGroundHit(out hit);
forwardSkid = 0f;
// Spin is only driven while the collider turns faster than 1 rpm and the wheel is not held by the
// e-brake.
if (!(Mathf.Abs(wheelCol.rpm) <= 1f) && (!(wheelScript.ebrake) || !(carScript.ebrakeButton) && wheelScript.ebrake)) {
if (!(Mathf.Abs(wheelCol.rpm) <= Mathf.Abs(wheelCol.motorTorque))) {
// The visual spin follows rpm. With rpm 415 and fixedDelta 1: -415/20.75 × (5-4) = -20. The
// fixedDelta factor is 1.5 at fixedDelta 0.5.
wheelLerp = (-wheelCol.rpm / 20.75f * (fixedDelta * (5f - fixedDelta * 4f)));
wheelLerpAmount = 0.5f;
forwardSkid = 0f;
} else {
// Covers a driven wheel pushing against the direction of travel, with motion mostly forward (side
// speed under half the forward speed). That is either rolling backward with positive drive, or
// moving forward in manual gear -1.
if (!(Mathf.Abs(carScript.sideSpeed) >= (Mathf.Abs(carScript.forwardSpeed) * 0.5f)) && (!(carScript.forwardSpeed >= 0f) && !(carScript.drive <= 0f) && wheelScript.driven || !(carScript.forwardSpeed <= 0f) && !(carScript.drive <= 0f) && carScript.gear == -1 && !(carScript.autoShift) && wheelScript.driven)) {
// Torque is divided by 5 times the manual gear, or by 5 alone under auto shift. Throttle enters at
// half weight.
wheelLerp = (-wheelCol.motorTorque / (5f * (!(carScript.autoShift) ? Mathf.Abs(carScript.gear) : 1))) * Mathf.Abs(carScript.accelConstant * 0.5f) * (fixedDelta * (5f - fixedDelta * 4f));
wheelLerpAmount = 0.1f;
if (!(Mathf.Abs(carScript.accelConstant) <= 0.5f) && wheelScript.driven) forwardSkid = 20f * Mathf.Clamp(Mathf.Abs(carScript.accelConstant) - 0.5f, 0f, 0.5f);
} else if (wheelCol.isGrounded) {
// Normal grounded drive, with divisor 3 and full throttle weight. If neither branch applies,
// wheelLerp keeps its previous value.
wheelLerp = (-wheelCol.motorTorque / (3f * (!(carScript.autoShift) ? Mathf.Abs(carScript.gear) : 1))) * Mathf.Abs(carScript.accelConstant) * (fixedDelta * (5f - fixedDelta * 4f));
wheelLerpAmount = 0.1f;
if (!(Mathf.Abs(carScript.accelConstant) <= 0.5f) && wheelScript.driven) forwardSkid = 20f * Mathf.Clamp(Mathf.Abs(carScript.accelConstant) - 0.5f, 0f, 0.5f);
}
}
} else {
// A stopped or e-braked wheel winds down quickly toward zero.
wheelLerp = 0f;
wheelLerpAmount = 0.5f;
}
if (wheelScript.driven && !(wheelCol.isGrounded)) if (!(wheelScript.ebrake) || !(carScript.ebrakeButton) && wheelScript.ebrake) {
// An airborne driven wheel spins at whichever is larger in magnitude: its current target or the
// throttle, signed by gear under manual.
wheelLerp = Mathf.Abs(carScript.accelConstant) <= Mathf.Abs(wheelLerp) ? wheelLerp : carScript.accelConstant * (!(carScript.autoShift) ? Mathf.Sign(carScript.gear) : 1);
wheelLerpAmount = 0.5f;
}
// Holding the e-brake while moving marks a skid equal to the speed, capped at 10.
if ((carScript.ebrakeButton && wheelScript.ebrake) && !(Mathf.Abs(carScript.forwardSpeed) <= 0.01f)) forwardSkid = (Mathf.Clamp(Mathf.Abs(carScript.forwardSpeed), 0f, 10f));
// An airborne wheel in water slowly stops (rate 0.01) when it is undriven, or driven with no
// throttle or ignition off, and not e-braked.
if (carScript.inWater && !(wheelCol.isGrounded)) if ((carScript.accelInput == 0 || !(carScript.ignition)) && wheelScript.driven || !(wheelScript.driven)) if (!(wheelScript.ebrake) || !(carScript.ebrakeButton) && wheelScript.ebrake) {
wheelLerp = 0f;
wheelLerpAmount = 0.01f;
}
wheelRot = (Mathf.Lerp(wheelRot, wheelLerp, wheelLerpAmount * fixedDelta));
// The spin is applied about the wheel's local z axis.
transform.Rotate(0f, 0f, wheelRot * fixedDelta);
// Steering is only copied onto the mesh once spawnTime exceeds 50.
if (!(carScript.spawnTime <= 50f)) {
var steerAngles = transform.localEulerAngles;
steerAngles.y = (wheelCol.steerAngle - steerDelta * (!(wheelScript.invert) ? -1 : 1));
transform.localEulerAngles = steerAngles;
}
// Hard braking (brakeTorque above 70 × brake) on vehicles with more than two wheels or a single
// axle, moving faster than 0.5, marks a skid of brakeTorque × 0.1, capped at 10.
if (!(wheelCol.brakeTorque <= 70f * carScript.brake)) if (carScript.wheels.Length > 2 || carScript.singleAxle) if (!((car.rigidbody.velocity.magnitude) <= 0.5f)) forwardSkid = (Mathf.Min(wheelCol.brakeTorque * 0.1f, 10f));
// The vehicle's own slip value overrides forwardSkid on driven wheels.
if (!(carScript.slip <= 0f) && wheelScript.driven) forwardSkid = carScript.slip;
// Each term weighs 0.05, halved to 0.025 when the other term is nonzero. Sideways slip 4 alone
// targets 0.2; sideways slip 4 with forwardSkid 6 targets 0.1 + 0.15 = 0.25. Otherwise slip decays
// toward 0.
if (Mathf.Abs(hit.sidewaysSlip) > 1f || !(forwardSkid <= 0f)) slip = Mathf.Lerp(slip, Mathf.Clamp(Mathf.Abs(hit.sidewaysSlip), 0f, 10f) * (0.05f - 0.025f * Mathf.Abs(Math.Sign(forwardSkid))) + forwardSkid * (0.05f - 0.025f * Mathf.Abs(Math.Sign(Mathf.RoundToInt(hit.sidewaysSlip)))), 0.1f * fixedDelta); else slip = Mathf.Lerp(slip, 0f, 0.1f * fixedDelta);
if (!(slip <= 0.01f)) skidding = true;
if (!(wheelCol.isGrounded) || !(doesSkid)) {
skidding = false;
if (screech) screech.enabled = false;
} else screech.enabled = true;
if (skidding && skidTimer == 0f) {
// The floor of 0.7 (0.3 when popped) keeps the mark from getting too thin when the wheel slides
// sideways.
dirDot = (Mathf.Max((!(popped) ? 0.7f : 0.3f), Mathf.Abs(Vector3.Dot(car.GetComponent<Rigidbody>().velocity.normalized, wheelCol.GetComponent<Transform>().transform.forward))));
// The vehicle velocity in world space, used as the direction the mark runs.
normDir = carScript.norm.transform.TransformDirection(new Vector3(carScript.sideSpeed, 0f, carScript.forwardSpeed));
if (!(screech.isPlaying)) {
screech.Play();
// A random start offset keeps repeated screeches from always starting the clip at the same point.
screech.time = UnityEngine.Random.Range(0f, screech.clip.length);
}
// Capped at 0.5, so the volume target is at most 1 and the pitch target at most 1.5.
slip = Mathf.Clamp(slip, 0f, 0.5f);
screech.enabled = true;
screech.volume = (Mathf.Lerp(screech.volume, slip * 2f, Mathf.Max(0.1f, slip) * fixedDelta)) * Mathf.Max(0.3f, carScript.volumeFactor * 0.9f);
targetPitch = (Mathf.Lerp(targetPitch, 0.5f + slip * 2f, 0.1f * fixedDelta));
screech.pitch = (targetPitch * Time.timeScale);
// With no active mark, one is spawned at the contact point and parented to the surface hit, so it
// moves with that object.
if (!(curMark)) {
curTireObj = hit.collider.transform;
curMark = (Transform)UnityEngine.Object.Instantiate(ControlScript.tireMark, wheelCol.transform.position + wheelCol.transform.up * -wheelCol.radius, Quaternion.identity);
curMark.parent = curTireObj;
curMarkScript = ((TireMarkScript)curMark.GetComponent(typeof(TireMarkScript)));
curMarkMesh = ((MeshFilter)curMark.GetComponent(typeof(MeshFilter)));
if (popped) {
curMark.renderer.material = curMarkScript.rimMaterial;
screech.clip = rimScrape;
width = wheelScript.rimWidth;
} else {
curMarkScript.isSmooth = isSmooth;
screech.clip = screechClip;
width = wheelScript.width;
}
// A fresh mesh. The first sample adds only one vertex pair, so no triangles exist until the next
// sample.
curMarkMesh.mesh = new Mesh();
tireMesh = curMarkMesh.mesh;
tireVerts = new Array();
tireuv = new Array();
tireCol = new Array();
// The velocity direction is turned 90° about the ground normal and converted to mark space. The
// pair sits 0.02 above the contact point, offset by ±width × dirDot.
sideDir = curMark.InverseTransformDirection(((Quaternion.AngleAxis(90f, hit.normal)) * normDir.normalized).normalized);
tireVerts.Add(carScript.otherVelocity * 0.01f * fixedDelta + curMark.InverseTransformPoint(hit.point + hit.normal * 0.02f) + sideDir * width * dirDot);
tireVerts.Add(carScript.otherVelocity * 0.01f * fixedDelta + curMark.InverseTransformPoint(hit.point + hit.normal * 0.02f) + sideDir * -width * dirDot);
tireuv.Add(new Vector2(0f, 0f));
tireuv.Add(new Vector2(1f, 1f));
tireCol.Add(new Color(255f, 255f, 255f, slip));
tireCol.Add(new Color(255f, 255f, 255f, slip));
curuv = true;
} else {
sideDir = curMark.InverseTransformDirection(((Quaternion.AngleAxis(90f, hit.normal)) * normDir.normalized).normalized);
// If the popped state no longer matches the mark's clip, the mark ends so the next one starts with
// the right material and sound.
if (popped && screech.clip != rimScrape || !(popped) && screech.clip == rimScrape) skidding = false;
// The mark also ends when the surface changes, or when its vertex pairs exceed ten times
// max(tireMarkLength, 30).
if ((curTireObj != hit.collider.transform || !(tireVerts.length * 0.5f <= Mathf.Max(ControlScript.tireMarkLength, 30) * 10))) skidding = false;
tireVerts = new Array(tireMesh.vertices);
tireTris = new Array(tireMesh.triangles);
tireuv = new Array(tireMesh.uv);
tireVerts = new Array(tireMesh.vertices);
tireTris = new Array(tireMesh.triangles);
tireuv = new Array(tireMesh.uv);
tireCol = new Array(tireMesh.colors);
tireVerts.Add(carScript.otherVelocity * 0.01f * fixedDelta + curMark.InverseTransformPoint(hit.point + hit.normal * 0.02f) + sideDir * width * dirDot);
tireVerts.Add(carScript.otherVelocity * 0.01f * fixedDelta + curMark.InverseTransformPoint(hit.point + hit.normal * 0.02f) + sideDir * -width * dirDot);
// Two triangles join the new pair (n-2, n-1) to the previous pair (n-4, n-3). With four vertices
// they are (2,0,1) and (2,1,3).
tireTris.Add(tireVerts.length - 2);
tireTris.Add(tireVerts.length - 4);
tireTris.Add(tireVerts.length - 3);
tireTris.Add(tireVerts.length - 2);
tireTris.Add(tireVerts.length - 3);
tireTris.Add(tireVerts.length - 1);
if (!(curuv)) {
tireuv.Add(new Vector2(0f, 0f));
tireuv.Add(new Vector2(1f, 1f));
curuv = true;
} else {
tireuv.Add(new Vector2(0f, 1f));
tireuv.Add(new Vector2(1f, 0f));
curuv = false;
}
tireCol.Add(new Color(255f, 255f, 255f, slip));
tireCol.Add(new Color(255f, 255f, 255f, slip));
// Past max(L,30)-10 pairs, at least 20, the mark fades. The 22 colors from alphaLength get their
// alpha capped on a ramp from 0 up to 0.45.
if (!(tireVerts.length * 0.5f <= Mathf.Max(ControlScript.tireMarkLength, 30) - 10)) fading = true;
if (fading) {
var color = new Color();
color = (Color)tireCol[alphaLength];
tireCol[alphaLength] = new Color(255f, 255f, 255f, Mathf.Min(0f, color.a));
color = (Color)tireCol[alphaLength + 1];
tireCol[alphaLength + 1] = new Color(255f, 255f, 255f, Mathf.Min(0f, color.a));
color = (Color)tireCol[alphaLength + 2];
tireCol[alphaLength + 2] = new Color(255f, 255f, 255f, Mathf.Min(0.01f, color.a));
color = (Color)tireCol[alphaLength + 3];
tireCol[alphaLength + 3] = new Color(255f, 255f, 255f, Mathf.Min(0.01f, color.a));
color = (Color)tireCol[alphaLength + 4];
tireCol[alphaLength + 4] = new Color(255f, 255f, 255f, Mathf.Min(0.05f, color.a));
color = (Color)tireCol[alphaLength + 5];
tireCol[alphaLength + 5] = new Color(255f, 255f, 255f, Mathf.Min(0.05f, color.a));
color = (Color)tireCol[alphaLength + 6];
tireCol[alphaLength + 6] = new Color(255f, 255f, 255f, Mathf.Min(0.1f, color.a));
color = (Color)tireCol[alphaLength + 7];
tireCol[alphaLength + 7] = new Color(255f, 255f, 255f, Mathf.Min(0.1f, color.a));
color = (Color)tireCol[alphaLength + 8];
tireCol[alphaLength + 8] = new Color(255f, 255f, 255f, Mathf.Min(0.15f, color.a));
color = (Color)tireCol[alphaLength + 9];
tireCol[alphaLength + 9] = new Color(255f, 255f, 255f, Mathf.Min(0.15f, color.a));
color = (Color)tireCol[alphaLength + 10];
tireCol[alphaLength + 10] = new Color(255f, 255f, 255f, Mathf.Min(0.2f, color.a));
color = (Color)tireCol[alphaLength + 11];
tireCol[alphaLength + 11] = new Color(255f, 255f, 255f, Mathf.Min(0.2f, color.a));
color = (Color)tireCol[alphaLength + 12];
tireCol[alphaLength + 12] = new Color(255f, 255f, 255f, Mathf.Min(0.25f, color.a));
color = (Color)tireCol[alphaLength + 13];
tireCol[alphaLength + 13] = new Color(255f, 255f, 255f, Mathf.Min(0.25f, color.a));
color = (Color)tireCol[alphaLength + 14];
tireCol[alphaLength + 14] = new Color(255f, 255f, 255f, Mathf.Min(0.3f, color.a));
color = (Color)tireCol[alphaLength + 15];
tireCol[alphaLength + 15] = new Color(255f, 255f, 255f, Mathf.Min(0.3f, color.a));
color = (Color)tireCol[alphaLength + 16];
tireCol[alphaLength + 16] = new Color(255f, 255f, 255f, Mathf.Min(0.35f, color.a));
color = (Color)tireCol[alphaLength + 17];
tireCol[alphaLength + 17] = new Color(255f, 255f, 255f, Mathf.Min(0.35f, color.a));
color = (Color)tireCol[alphaLength + 18];
tireCol[alphaLength + 18] = new Color(255f, 255f, 255f, Mathf.Min(0.4f, color.a));
color = (Color)tireCol[alphaLength + 19];
tireCol[alphaLength + 19] = new Color(255f, 255f, 255f, Mathf.Min(0.4f, color.a));
color = (Color)tireCol[alphaLength + 20];
tireCol[alphaLength + 20] = new Color(255f, 255f, 255f, Mathf.Min(0.45f, color.a));
color = (Color)tireCol[alphaLength + 21];
tireCol[alphaLength + 21] = new Color(255f, 255f, 255f, Mathf.Min(0.45f, color.a));
}
// Past max(L,30) pairs, the oldest segment's six indices are removed. Its vertices stay, and the
// fade window moves one pair forward.
if (!(tireVerts.length * 0.5f <= Mathf.Max(ControlScript.tireMarkLength, 30))) {
tireTris.Shift();
tireTris.Shift();
tireTris.Shift();
tireTris.Shift();
tireTris.Shift();
tireTris.Shift();
alphaLength += 2;
}
}
if (tireVerts.length > 0) {
tireMesh.vertices = (Vector3[])tireVerts.ToBuiltin(typeof(Vector3));
tireMesh.triangles = (int[])tireTris.ToBuiltin(typeof(int));
tireMesh.uv = (Vector2[])tireuv.ToBuiltin(typeof(Vector2));
tireMesh.colors = (Color[])tireCol.ToBuiltin(typeof(Color));
tireMesh.RecalculateNormals();
// Restarts the countdown so samples are spaced by the quality setting.
skidTimer = ControlScript.tireMarkQuality;
}
}
// Between samples, the newest pair follows the live contact point with a small lead along the
// velocity, so the mark's end stays under the wheel.
if (skidding && !(skidTimer <= 0f) && tireVerts.length > 2 && wheelCol.isGrounded && curMark) {
tireMesh = curMarkMesh.mesh;
tireVerts[tireVerts.length - 2] = (carScript.otherVelocity * 0.01f * fixedDelta + curMark.InverseTransformPoint(hit.point + normDir * 0.02f * fixedDelta + hit.normal * 0.02f) + sideDir * width * dirDot);
tireVerts[tireVerts.length - 1] = (carScript.otherVelocity * 0.01f * fixedDelta + curMark.InverseTransformPoint(hit.point + normDir * 0.02f * fixedDelta + hit.normal * 0.02f) + sideDir * -width * dirDot);
tireMesh.vertices = (Vector3[])tireVerts.ToBuiltin(typeof(Vector3));
tireMesh.RecalculateNormals();
tireMesh.RecalculateBounds();
}
// The skid has ended: the mark is flagged done and released, sample state is reset and the screech
// stops.
if (!(skidding) && curMark) {
curMarkScript.done = true;
curMark = null;
curTireObj = null;
tireMesh = null;
tireVerts.Clear();
tireTris.Clear();
tireuv.Clear();
tireCol.Clear();
skidTimer = 0f;
curuv = false;
alphaLength = 0;
fading = false;
screech.volume = 0f;
screech.enabled = false;
screech.pitch = Time.timeScale;
targetPitch = Time.timeScale;
screech.Stop();
}
// Clears leftover arrays when there is no mark to release.
if (!(skidding) && !(curMark) && tireVerts.length > 0) {
curTireObj = null;
tireVerts.Clear();
tireTris.Clear();
tireuv.Clear();
tireCol.Clear();
skidTimer = 0f;
curuv = false;
alphaLength = 0;
fading = false;
screech.volume = 0f;
screech.enabled = false;
screech.pitch = Time.timeScale;
targetPitch = Time.timeScale;
screech.Stop();
}
}
public virtual void Update() {
this.delta = ControlScript.delta;
var camberAngles = transform.localEulerAngles;
camberAngles.x = wheelScript.camber;
transform.localEulerAngles = camberAngles;
var hitScan = new RaycastHit();
var ray = new Ray();
var hit = new WheelHit();
ray.origin = wheelCol.transform.position;
ray.direction = -wheelCol.transform.up;
if (wheelCol.GetGroundHit(out hit)) {
if (hit.collider.transform.tag == "Spikes" && !(popped) && tire) PopTire();
// The ray is tested only against the surface already hit. At distance 0.8 with radius 0.5 the
// wheel sits at local y -0.3, capped at 0.
if (hit.collider.Raycast(ray, out hitScan, wheelCol.suspensionDistance + wheelCol.radius)) {
var groundPos = transform.localPosition;
groundPos.y = Mathf.Min(0f, -(hitScan.distance - wheelCol.radius));
transform.localPosition = groundPos;
}
if (spark) {
// Rim sparks only appear while popped, skidding and moving. Their lifetime and rate grow with
// screech volume and speed, and the rate never drops below 30.
if (popped && skidding && (!(Mathf.Abs(carScript.forwardSpeed) <= 0f) || !(Mathf.Abs(carScript.sideSpeed) <= 0f))) {
sparkPos = hit.point;
sparkRot = Quaternion.LookRotation(carScript.otherVelocity.normalized + carScript.norm.TransformDirection(new Vector3(carScript.sideSpeed, 0f, carScript.forwardSpeed)).normalized, wheelCol.transform.up);
spark.startLifetime = screech.volume * Mathf.Min(2f, Mathf.Abs(carScript.forwardSpeed * 0.1f));
spark.emissionRate = (Mathf.Max(30f, 200f * screech.volume * Mathf.Min(1f, Mathf.Abs(carScript.forwardSpeed * 0.1f))));
if (!(spark.isPlaying)) spark.Play();
} else if (!(spark.isStopped)) {
spark.Stop();
spark.Clear();
}
}
} else {
var airPos = transform.localPosition;
// An airborne wheel eases down to full suspension extension.
airPos.y = Mathf.Lerp(transform.localPosition.y, -wheelCol.suspensionDistance, 0.05f * delta);
transform.localPosition = airPos;
if (spark && !(spark.isStopped)) spark.Stop();
}
switch (suspensionType) {
case 1:
// Camber is linear in suspension compression. With suspensionDistance 0.3, y -0.2 and camberFactor
// 0, it gives 0.5 × 40 - 20 = 0.
wheelScript.camber = ((wheelCol.suspensionDistance - transform.localPosition.y) * (40f + camberFactor) - (20f + camberFactor));
break;
case 2:
wheelScript.camber = ((wheelCol.suspensionDistance - transform.localPosition.y) * -30f + 15f);
break;
}
// The wide collider follows the wheel height. The vertical one sits half its height away along the
// camber direction.
if (wheelScript.wideCol && wheelScript.vertCol) {
var widePos = wheelScript.wideCol.transform.localPosition;
widePos.y = this.transform.localPosition.y;
wheelScript.wideCol.transform.localPosition = widePos;
var vertPos = wheelScript.vertCol.transform.localPosition;
vertPos.x = this.transform.localPosition.x - Mathf.Sin(wheelScript.camber * Mathf.Deg2Rad) * (wheelScript.vertCol.height * 0.5f);
wheelScript.vertCol.transform.localPosition = vertPos;
vertPos = wheelScript.vertCol.transform.localPosition;
vertPos.y = this.transform.localPosition.y + Mathf.Cos(wheelScript.camber * Mathf.Deg2Rad) * (wheelScript.vertCol.height * 0.5f);
wheelScript.vertCol.transform.localPosition = vertPos;
}
// Landing after more than 50 of air time plays a tire or rim hit. The pitch is worked out before
// volumeFactor scales the volume.
if (wheelCol.isGrounded && !(wasGrounded) && hitSnd && !(airTime <= 50f)) {
if (popped) hitSnd.clip = rimSnd; else hitSnd.clip = tireSnd[UnityEngine.Random.Range(0, tireSnd.Length)];
hitSnd.Play();
hitSnd.volume = Mathf.Clamp01(carScript.velMag * 0.1f) * 0.7f;
hitSnd.pitch = (0.6f + hitSnd.volume * 0.4f * Time.timeScale);
hitSnd.volume = (hitSnd.volume * carScript.volumeFactor);
}
wasGrounded = wheelCol.isGrounded;
}
public virtual void PopTire() {
// Only acts once per pop, and only when both the tire mesh and the pop sound are assigned.
if (!(popped) && tire && popSound) {
popped = true;
wheelCol.radius = poppedRadius;
if (wheelScript.wideCol && wheelScript.vertCol) {
wheelScript.wideCol.height = wideEnhance.poppedHeight;
wheelScript.vertCol.height = vertEnhance.poppedHeight;
wheelScript.wideCol.radius = wideEnhance.poppedRadius;
wheelScript.vertCol.radius = vertEnhance.poppedRadius;
var vertPos = wheelScript.vertCol.transform.localPosition;
vertPos.y = poppedRadius * 0.5f;
wheelScript.vertCol.transform.localPosition = vertPos;
// Restarts the WheelEnhance components after their collider dimensions change.
wideEnhance.Start();
vertEnhance.Start();
wideEnhance.mat.bounciness = 0f;
vertEnhance.mat.bounciness = 0f;
}
wheelScript.grip = 0.4f;
wheelScript.sideGrip = 0.4f;
tire.gameObject.SetActive(false);
skidding = false;
popSound.Play();
popSound.pitch = Time.timeScale;
popSound.volume = carScript.volumeFactor;
}
}
/// <summary>
/// Restores radius and grip from the stored initial values. The helper collider sizes are
/// recomputed from the radius and width.
/// </summary>
public virtual void FixTire() {
if (popped && tire) {
popped = false;
wheelCol.radius = wheelScript.initialRadius;
if (wheelScript.wideCol && wheelScript.vertCol) {
wheelScript.wideCol.radius = wheelScript.width;
wheelScript.vertCol.radius = wheelScript.width;
wheelScript.wideCol.height = wheelCol.radius * 2f;
wheelScript.vertCol.height = wheelCol.radius;
var vertPos = wheelScript.vertCol.transform.localPosition;
vertPos.y = wheelCol.radius * 0.5f;
wheelScript.vertCol.transform.localPosition = vertPos;
wideEnhance.Start();
vertEnhance.Start();
wideEnhance.mat.bounciness = 0.5f;
vertEnhance.mat.bounciness = 0.5f;
}
wheelScript.grip = wheelScript.initialGrip;
wheelScript.sideGrip = wheelScript.initialSideGrip;
tire.gameObject.SetActive(true);
skidding = false;
}
}
public virtual void Main () {
// Stores the wheel's yaw offset from its parent, which FixedUpdate folds into the steering angle.
steerDelta = transform.parent.localEulerAngles.y - transform.localEulerAngles.y;
}
}
