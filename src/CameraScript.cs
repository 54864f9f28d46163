/*
 * Drives a chase camera that trails a vehicle through a chain of helper transforms, with a second
 * set of positions mounted on the vehicle itself. Main must run before Start: it records the
 * starting field of view and creates the five helper objects that Start then parents and offsets.
 * Update reads the stick and buttons, eases the chase distance and field of view, and sets the
 * orbit angles on the chain. FixedUpdate moves the top of the chain with the vehicle, decides
 * whether the camera is locked to the vehicle's heading, and eases the camera toward the end of
 * the chain. OnTriggerStay pulls the camera in front of any blocking collider.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// Copied from ControlScript.delta on each Update and multiplied into every per-frame lerp rate
    /// below.
    /// </summary>
    private float delta;

    private float fixedDelta;

    public Transform target;

    /// <summary>
    /// Toggles the free-look style of orbiting; it can only change while pos is 0.
    /// </summary>
    public bool mode;

    /// <summary>
    /// 0 is the trailing chase view using the helper chain; any other value parents the camera to
    /// the vehicle, and 1 also picks camForward or camBack.
    /// </summary>
    public int pos;

    public float autoLook = 1f;

    /// <summary>
    /// True while the follow rig copies the vehicle's own heading; false while it swings toward the
    /// travel direction stored in unlockedDirection.
    /// </summary>
    private bool locked = true;

    public float distance = 9.0f;

    private float initialDistance;

    private float initialFOV;

    public float boostFOV = 80.0f;

    public float angle = 25.0f;

    public float angle2 = -15.0f;

    public float modeAngle = 135.0f;

    public float modeAngle2 = 40.0f;

    public float inCarAngle = 60.0f;

    /// <summary>
    /// follower carries yaw and position, follower2 pitch by angle and the stick's yaw, follower3
    /// the backward offset by distance, and follower4 the extra pitch by angle2; the camera eases
    /// toward follower4.
    /// </summary>
    private Transform follower;

    private GameObject tempFollow;

    private Transform follower2;

    private GameObject tempFollow2;

    private Transform follower3;

    private GameObject tempFollow3;

    private Transform follower4;

    private GameObject tempFollow4;

    private Transform perspective;

    private GameObject tempPerspective;

    /// <summary>
    /// Ramps from 0 to 1 in Update and is reset to 0 in FixedUpdate whenever locked flips, so each
    /// switch between locked and unlocked following starts slowly.
    /// </summary>
    private float lerpSpeed;

    private Vector3 upDirection;

    /// <summary>
    /// The up direction with no smoothing, used to aim the ground probe straight down beneath the
    /// camera.
    /// </summary>
    private Vector3 upDirectionLerpless;

    private Vector3 unlockedDirection;

    private float lockDirLerp;

    /// <summary>
    /// Scales how fast the camera moves toward follower4; it rises with sideways stick input.
    /// </summary>
    private float moveLerp = 1;

    /// <summary>
    /// Set to 0.2 in calm airborne moments to slow the camera's move and turn; otherwise 1.
    /// </summary>
    private float moveLerp2 = 1;

    private bool lookForward = true;

    /// <summary>
    /// The look direction asked for by input and speed; it only reaches lookForward while locked or
    /// in a vehicle-mounted position.
    /// </summary>
    private bool wantsLookForward = true;

    private VehicleParent targetScript;

    private Vector2 camAxis;

    private bool lookBackButton;

    private bool lookBackButtonDown;

    public virtual void Start()
    {
        if (this.target)
        {
            // Start needs the VehicleParent on target and the helpers from Main; its camera zoom
            // and angle offsets are added once to the inspector values.
            this.targetScript = this.target.GetComponent(typeof(VehicleParent)) as VehicleParent;
            this.distance = (this.distance + this.targetScript.camZoom);
            this.angle = (this.angle + this.targetScript.camAngleChange);
            this.angle2 = (this.angle2 - this.targetScript.camAngleChange);
            this.follower.localPosition = Vector3.zero;
            this.follower.localEulerAngles = Vector3.zero;
            // Parent order builds the chain follower, follower2, follower3, follower4, so each
            // rotation applies on top of the one before it.
            this.follower2.parent = this.follower;
            this.follower2.localPosition = Vector3.zero;
            this.follower2.localEulerAngles = new Vector3(this.angle, 0f, 0f);
            this.follower3.parent = this.follower2;
            this.follower3.localPosition = new Vector3(0f, 0f, (-this.distance));
            // Saved after the vehicle's zoom is added; Update eases distance back toward this
            // value.
            this.initialDistance = this.distance;
            this.follower3.localEulerAngles = Vector3.zero;
            this.follower4.parent = this.follower3;
            this.follower4.localPosition = Vector3.zero;
            this.follower4.localEulerAngles = new Vector3(this.angle2, 0f, 0f);
            this.upDirection = this.target.up;
            this.upDirectionLerpless = this.upDirection;
            this.unlockedDirection = this.target.forward;
        }        
    }

    public virtual void Update()
    {
        this.delta = ControlScript.delta;
        // Keeps the stick direction but caps its length at 1: raw (1,1) becomes about
        // (0.707,0.707), while raw (0.3,0.4) has length 0.5 and is left as it is.
        this.camAxis = (new Vector2(Input.GetAxis(ControlScript.camAxisXStatic), Input.GetAxis(ControlScript.camAxisYStatic)).normalized * Mathf.Clamp01(new Vector2(Input.GetAxis(ControlScript.camAxisXStatic), Input.GetAxis(ControlScript.camAxisYStatic)).magnitude));
        this.lookBackButton = Input.GetButton(ControlScript.lookBackButtonStatic);
        this.lookBackButtonDown = Input.GetButtonDown(ControlScript.lookBackButtonStatic);
        if (this.target)
        {
            if (this.targetScript.hitSource)
            {
                // While the hit sound plays during a crash, the camera closes in by one unit at
                // rate delta; when the sound stops it drifts back at the much slower rate delta
                // times 0.01.
                this.distance = Mathf.Lerp(this.distance, ((((this.targetScript.hitSource.isPlaying && this.targetScript.crashing))) ? (this.initialDistance - 1f) : this.initialDistance), (this.delta * ((((this.targetScript.hitSource.isPlaying))) ? 1f : 0.01f)));
            }
            else
            {
                this.distance = this.initialDistance;
            }
            // Only the z offset is eased, and at a tenth of delta, so changes in distance reach
            // the camera gradually.
            this.follower3.localPosition = new Vector3(0, 0, Mathf.Lerp(this.follower3.localPosition.z, (-this.distance), (this.delta * 0.1f)));
        }        
        this.lerpSpeed = Mathf.Min(1f, (this.lerpSpeed + (this.delta * 0.005f)));
        if (this.target)
        {
            if ((Input.GetButtonDown(ControlScript.changeCamModeButtonStatic) && (this.pos == 0)))
            {
                this.mode = (!(this.mode));
            }
            // Eases toward boostFOV while boosting and back to the starting field of view recorded
            // by Main.
            this.camera.fieldOfView = Mathf.Lerp(this.camera.fieldOfView, ((((this.targetScript.boosting))) ? this.boostFOV : this.initialFOV), (0.003f * this.delta));
            if ((this.pos == 0))
            {
                // Scales distance by 0.2 and clamps to 0.3 through 1: at 9 units the factor is 1,
                // at 2 units 0.4.
                this.targetScript.volumeFactor = Mathf.Min(1f, Mathf.Max(0.3f, (Vector3.Distance(this.transform.position, this.target.position) * 0.2f)));
                if ((!(this.mode)))
                {
                    Vector3 follower2Angles = this.follower2.localEulerAngles;
                    // Stick x sets yaw up to 90 degrees, narrowed by up to half as y grows; with y
                    // below zero the yaw is measured from 180 so the camera swings behind.
                    // Example: x 1, y 0 gives 90; x 0, y -1 gives 180.
                    follower2Angles.y = (this.camAxis.y >= 0f) ? (this.camAxis.x * (90f - ((90f * Mathf.Abs(this.camAxis.y)) * 0.5f)) ) : (180f - (this.camAxis.x * (90f - ((90f * Mathf.Abs(this.camAxis.y)) * 0.5f))));
                    this.follower2.localEulerAngles = follower2Angles;
                    follower2Angles = this.follower2.localEulerAngles;
                    follower2Angles.x = this.angle;
                    this.follower2.localEulerAngles = follower2Angles;
                    Vector3 follower4Angles = this.follower4.localEulerAngles;
                    follower4Angles.x = this.angle2;
                    this.follower4.localEulerAngles = follower4Angles;
                }
                else
                {
                    Vector3 follower2Angles = this.follower2.localEulerAngles;
                    // In the free-look mode the stick's y raises the base pitch by up to 10
                    // degrees and lowers the inner pitch by up to modeAngle2.
                    follower2Angles.x = (this.angle + (this.camAxis.y * 10f));
                    this.follower2.localEulerAngles = follower2Angles;
                    Vector3 follower4Angles = this.follower4.localEulerAngles;
                    follower4Angles.x = (this.angle2 - (this.camAxis.y * this.modeAngle2));
                    this.follower4.localEulerAngles = follower4Angles;
                    follower2Angles = this.follower2.localEulerAngles;
                    // Stick x yaws by up to modeAngle, and 180 more is taken off when looking back
                    // or holding the look-back button.
                    follower2Angles.y = (this.camAxis.x * this.modeAngle) - (((this.lookForward && (!(this.lookBackButton))) ) ? 0 : (180f));
                    this.follower2.localEulerAngles = follower2Angles;
                }                
            }
            else
            {
                this.targetScript.volumeFactor = 0.35f;
            }            
            // Look-back is triggered by the held button in the chase view, a button press in
            // vehicle views, an already-backward view with no sideways stick, or the stick pulled
            // down without being fully sideways in the normal chase mode.
            if ((this.lookBackButton && (this.pos == 0)) || (this.lookBackButtonDown && (this.pos > 0)) || ((!(this.lookForward)) && (this.camAxis.x == 0f)) || ((!(this.camAxis.y >= 0f)) && (!(Mathf.Abs(this.camAxis.x) >= 1f)) && (!(this.mode)) && (this.pos == 0)))
            {
                // Backward looking is only requested when the vehicle is reversing faster than one
                // unit per second.
                if ((this.targetScript.forwardSpeed < (-1f)))
                {
                    this.wantsLookForward = false;
                }                
                // In normal mode the yaw is set to 180 only with no sideways stick; in free-look
                // mode the stick still offsets it by up to modeAngle.
                if (((Mathf.Abs(this.camAxis.x) == 0f) || (this.mode)))
                {
                    Vector3 lookAngles = this.follower2.localEulerAngles;
                    lookAngles.y = 180f + (((!(this.mode))) ? 0 : (this.camAxis.x * this.modeAngle));
                    this.follower2.localEulerAngles = lookAngles;
                }
            }            
            // Forward looking is requested when driving forward faster than one unit per second,
            // when the stick is pushed up in normal chase mode, or when the button is pressed
            // again in a vehicle view while already looking back.
            if ((this.targetScript.forwardSpeed > 1) || ((!(this.camAxis.y <= 0)) && (!(this.mode)) && (this.pos == 0)) || ((this.pos > 0) && this.lookBackButtonDown && (!(this.lookForward))))
            {
                this.wantsLookForward = true;
            }            
            if ((this.locked || (this.pos > 0)))
            {
                this.lookForward = this.wantsLookForward;
            }
            else
            {
                // While unlocked in the chase view the camera always looks forward, whatever was
                // requested.
                this.lookForward = true;
            }            
            if (Input.GetButtonDown(ControlScript.changeCamPosButtonStatic))
            {
                // Cycles between 0 and 1 only; the near clip plane is pulled in for the
                // vehicle-mounted view.
                this.pos = (((this.pos == 0)) ? 1 : 0);
                this.camera.nearClipPlane = ((((this.pos > 0))) ? 0.01f : 0.03f);
            }            
        }        
    }

    public virtual void FixedUpdate()
    {
        this.fixedDelta = ControlScript.fixedDelta;
        if (this.target)
        {
            this.perspective.position = this.target.position;
            // perspective sits on the vehicle and turns slowly toward the forward direction of
            // targetScript.norm; one-wheeled vehicles parent the camera to it in vehicle-mounted
            // views.
            this.perspective.rotation = Quaternion.Lerp(this.perspective.rotation, Quaternion.LookRotation(this.targetScript.norm.transform.forward, this.target.up), ((0.1f * this.fixedDelta)));
            if ((this.pos == 0))
            {
                this.follower.gameObject.SetActive(true);
                this.follower2.gameObject.SetActive(true);
                this.follower3.gameObject.SetActive(true);
                this.follower4.gameObject.SetActive(true);
                // Detached in the chase view so the camera's world position is set directly each
                // step.
                this.transform.parent = null;
                // Locks when grounded, when looking back outside water and crashes, when airborne
                // but steady (spin below 1 squared, tilt within about 37 degrees of upright,
                // vertical speed under 30, no water or crash), or when the stick is used without a
                // crash or heavy spin.
                if (this.targetScript.oneGrounded
                    || ((!(this.lookForward)) && (!(this.targetScript.inWater)) && (!(this.targetScript.crashing)))
                    || ((!(this.targetScript.oneGrounded)) && (!(this.target.rigidbody.angularVelocity.sqrMagnitude >= 1f)) && (!(Vector3.Dot(Vector3.up, this.target.up) <= 0.8f)) && (!(Mathf.Abs(this.target.rigidbody.velocity.y) >= 30f)) && (!(this.targetScript.inWater)) && (!(this.targetScript.crashing)))
                    || (((this.camAxis.x != 0f) || (this.camAxis.y != 0f)) && (!(this.targetScript.crashing)) && (!(this.target.rigidbody.angularVelocity.sqrMagnitude >= 1f))))
                {
                    if ((!(this.locked)))
                    {
                        this.lerpSpeed = 0f;
                    }                    
                    this.locked = true;
                }
                else
                {
                    if (this.locked)
                    {
                        this.lerpSpeed = 0f;
                    }                    
                    this.locked = false;
                }                
                // Slows the camera to 0.2 only when locked, airborne, without stick or look-back
                // input, and already facing within about 45 degrees of the vehicle's forward.
                this.moveLerp2 = (this.locked && (!(this.targetScript.oneGrounded)) && (this.camAxis.x == 0f) && (this.camAxis.y == 0f) && (!(this.lookBackButton)) && (!(Vector3.Dot(this.target.forward, this.transform.forward) <= 0.7f))) ? 0.2f : 1f;
                // Without camera roll, or in a crash when rollCrash is off, the rig keeps world up
                // and only follows the vehicle's yaw; otherwise it tilts with the averaged ground
                // normal.
                if ((!(this.targetScript.camRoll)) || ((!(this.targetScript.rollCrash)) && ((this.targetScript.crashing))))
                {
                    this.upDirection = Vector3.Lerp(this.upDirection, Vector3.up, (0.01f * this.fixedDelta));
                    this.upDirectionLerpless = Vector3.up;
                    this.follower.rotation = Quaternion.Lerp(this.follower.rotation, Quaternion.AngleAxis(this.target.eulerAngles.y, Vector3.up), (this.fixedDelta * 0.1f));
                    this.follower.position = this.target.TransformPoint(this.target.rigidbody.centerOfMass);
                }
                else
                {
                    this.upDirection = Vector3.Lerp(this.upDirection, this.targetScript.normalAverage, (0.01f * this.fixedDelta));
                    this.upDirectionLerpless = this.targetScript.normalAverage;
                    this.follower.rotation = Quaternion.Lerp(this.follower.rotation, this.targetScript.norm.transform.rotation, (this.fixedDelta * 0.1f));
                    this.follower.position = this.target.TransformPoint(this.target.rigidbody.centerOfMass);
                }                
                // Turns the stored travel direction quickly (0.1) when velocity is mostly
                // horizontal or far from it, and slowly (0.01) during steep climbs or falls that
                // match it.
                this.lockDirLerp = ((Mathf.Abs(Vector3.Dot(this.target.rigidbody.velocity.normalized, Vector3.up)) < 0.7f) || (!(Vector3.Dot(this.unlockedDirection, this.target.rigidbody.velocity.normalized) >= 0.2f))) ? 0.1f : 0.01f;
                // Below 5 units per second (25 squared) the travel direction is left unchanged, so
                // a stopped vehicle keeps its last heading.
                if ((!(this.target.rigidbody.velocity.sqrMagnitude <= 25f)))
                {
                    if (this.locked) this.unlockedDirection = this.target.forward;
                    else this.unlockedDirection = Vector3.Lerp(this.unlockedDirection, this.target.rigidbody.velocity.normalized, (this.lockDirLerp * this.fixedDelta));
                }                
                if ((!(this.locked)))
                {
                    this.follower.rotation = Quaternion.Lerp(this.follower.rotation, Quaternion.LookRotation(this.unlockedDirection, this.upDirection), (this.lerpSpeed * this.fixedDelta));
                }                
                // Full sideways stick gives 10, no stick gives 1, so orbiting moves the camera up
                // to ten times faster.
                this.moveLerp = Mathf.Clamp((Mathf.Abs(this.camAxis.x) * 10f), 1f, 10f);
                if (this.targetScript.oneGrounded)
                {
                    Vector3 follower2Angles = this.follower2.localEulerAngles;
                    // A small pitch wobble while grounded, 0.05 degrees at most, reaching full
                    // size at a forward speed of 80.
                    follower2Angles.x = this.follower2.localEulerAngles.x + (Mathf.Sin((Time.time * 40f)) * 0.05f) * Mathf.Min(1f, Mathf.Abs((this.targetScript.forwardSpeed / 80f)));
                    this.follower2.localEulerAngles = follower2Angles;
                }                
                RaycastHit hit = default(RaycastHit);
                float groundDistance;
                // The probe only counts while locked; a miss, or a hit on a collider tagged
                // "Spikes", is treated as the full 3 units.
                if ((Physics.Raycast(this.transform.position, -this.upDirectionLerpless, out hit, 3f) && this.locked))
                {
                    if (hit.collider.tag != "Spikes")
                    {
                        groundDistance = hit.distance;
                    }
                    else
                    {
                        groundDistance = 3f;
                    }                    
                }
                else
                {
                    groundDistance = 3f;
                }                
                // Each local axis eases toward follower4's origin, as its local position stays
                // zero from Start, after lifting the current position by 3 minus the ground
                // distance along normalAverage. With velMag 20, fixedDelta 1 and both move factors
                // 1, x uses rate 0.02 raised to the 0.1 floor, and z 0.2.
                this.transform.position = this.follower4.TransformPoint(
                    Mathf.Lerp(this.follower4.InverseTransformPoint(this.transform.position + (this.targetScript.normalAverage * Mathf.Max(0f, Mathf.Min(3f, (3f - groundDistance))))).x, this.follower4.localPosition.x, Mathf.Max(0.1f, Mathf.Min(1f, (0.001f * this.moveLerp * this.moveLerp2 * this.targetScript.velMag * this.fixedDelta)))),
                    Mathf.Lerp(this.follower4.InverseTransformPoint(this.transform.position + (this.targetScript.normalAverage * Mathf.Max(0f, Mathf.Min(3f, (3f - groundDistance))))).y, this.follower4.localPosition.y, Mathf.Max(0.1f, Mathf.Min(1f, (0.01f * this.moveLerp * this.moveLerp2 * this.targetScript.velMag * this.fixedDelta)))),
                    Mathf.Lerp(this.follower4.InverseTransformPoint(this.transform.position + (this.targetScript.normalAverage * Mathf.Max(0f, Mathf.Min(3f, (3f - groundDistance))))).z, this.follower4.localPosition.z, Mathf.Max(0.1f, Mathf.Min(1f, (0.01f * this.moveLerp * this.targetScript.velMag * this.fixedDelta)))));
                // Aims along follower4 with a pull toward the vehicle that grows as the camera
                // nears the ground; the pull is dropped in free-look mode while the stick's y is
                // used.
                this.transform.localRotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(this.follower4.forward + ((this.target.position - this.transform.position) * Mathf.Max(0f, Mathf.Min(3f, (3f - groundDistance))) * (((this.mode && (this.camAxis.y != 0f))) ? 0f : 0.5f)), this.upDirection), (this.moveLerp2 * Mathf.Max(0.1f, Mathf.Min(1f, (0.001f * this.targetScript.velMag * this.fixedDelta)))));
            }
            else
            {
                this.follower.gameObject.SetActive(false);
                this.follower2.gameObject.SetActive(false);
                this.follower3.gameObject.SetActive(false);
                this.follower4.gameObject.SetActive(false);
                // Hides the chase rig and rides on the vehicle, or on perspective when the vehicle
                // has at most one wheel.
                this.transform.parent = (this.targetScript.wheels.Length <= 1) ? this.perspective : this.target;
                if ((this.pos == 1))
                {
                    if ((!(this.lookForward)) || (this.lookBackButton))
                    {
                        this.transform.localPosition = this.targetScript.camBack;
                    }
                    else
                    {
                        this.transform.localPosition = this.targetScript.camForward;
                    }                    
                }                
                // Pitch follows the stick and the vehicle's upward speed, yaw the stick, sideways
                // speed and look-back. The rate divides by timeScale and multiplies by its
                // ceiling: at 1 it is 0.1 times fixedDelta, at 0.5 double that, and at 0 it is
                // zero.
                this.transform.localRotation = Quaternion.Lerp(this.transform.localRotation, Quaternion.Euler(new Vector3(((this.camAxis.y * (-this.inCarAngle)) - (this.targetScript.upSpeed * this.autoLook)), ((this.camAxis.x * this.inCarAngle) + ((this.targetScript.sideSpeed * this.autoLook) + ((((this.lookForward && (!(this.lookBackButton))) )) ? 0 : (180f)))), 0f)), (((0.1f * this.fixedDelta) / Mathf.Max(0.0001f, Time.timeScale)) * Mathf.Ceil(Time.timeScale)));
            }            
        }        
    }

    public virtual void OnTriggerStay(UnityEngine.Collider trig)
    {
        // Only the chase view is corrected, and triggers on layer 4 are skipped.
        if (this.pos == 0 && this.target != null && trig.gameObject.layer != 4)
        {
            Ray ray = default(Ray);
            ray.origin = this.target.position;
            ray.direction = this.transform.position - this.target.position;
            RaycastHit hit = default(RaycastHit);
            // Casts from the vehicle toward the camera against this trigger alone, up to the
            // camera's distance; hits on the vehicle's own children are ignored.
            if ((trig.Raycast(ray, out hit, Vector3.Distance(this.transform.position, this.target.position)) && (!(hit.collider.transform.IsChildOf(this.target)))))
            {
                this.transform.position = hit.point;
            }            
        }        
    }

    public virtual void Main()
    {
        // Captures the field of view before any boost so Update can ease back to it.
        this.initialFOV = this.camera.fieldOfView;
        {
            // These five objects must exist before Start, which parents and positions them.
            this.tempFollow = new GameObject();
            this.follower = this.tempFollow.transform;
            this.tempFollow2 = new GameObject();
            this.follower2 = this.tempFollow2.transform;
            this.tempFollow3 = new GameObject();
            this.follower3 = this.tempFollow3.transform;
            this.tempFollow4 = new GameObject();
            this.follower4 = this.tempFollow4.transform;
            this.tempPerspective = new GameObject();
            this.perspective = this.tempPerspective.transform;
        }
    }
}
