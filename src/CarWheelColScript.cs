/*
 * Configures a wheel's collision shapes and steering from a WheelCollider on the same object and a
 * visual wheel's CarWheelScript. Main must run first to fetch the WheelEnhance parts of the two
 * capsules, which Start then fills with the popped-tyre sizes and the car script. Start also
 * clears steering or camber for one-wheeled and two-wheeled layouts, records the starting grip,
 * radius and steering, and sizes the capsules from the collider radius and width. FixedUpdate
 * derives camber from caster and steering angle and zeroes steering on unsteered wheels. In the
 * editor, the selected wheel is outlined for both the full and popped radius.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class CarWheelColScript : MonoBehaviour
{
    public Transform visualWheel;

    public bool steered;

    public bool driven;

    /// <summary>
    /// NonSerialized, so it is neither shown nor saved in the inspector.
    /// </summary>
    [NonSerialized]
    public bool invert;

    public bool inverseSteer;

    public bool ebrake;

    [NonSerialized]
    public bool initialSteered;

    [NonSerialized]
    public bool initialInverseSteer;

    public float camber;

    public float caster;

    public CapsuleCollider wideCol;

    public CapsuleCollider vertCol;

    private WheelEnhance wideEnhance;

    private WheelEnhance vertEnhance;

    public float grip = 1.0f;

    public float sideGrip = 1.0f;

    [NonSerialized]
    public float initialGrip = 1.0f;

    [NonSerialized]
    public float initialSideGrip = 1.0f;

    /// <summary>
    /// Derived in Start from width; not saved with the scene.
    /// </summary>
    [NonSerialized]
    public float wideFric = 1.0f;

    [NonSerialized]
    public float initialRadius;

    public float poppedRadius;

    public float width;

    public float rimWidth;

    private WheelCollider wheelCol;

    private CarWheelScript visualScript;

    public virtual void Start()
    {
        this.wheelCol = (WheelCollider)this.GetComponent(typeof(WheelCollider));
        this.visualScript = (CarWheelScript)this.visualWheel.GetComponent(typeof(CarWheelScript));
        // A single wheel never steers and gets no camber; this runs before the initial values are
        // recorded, so those see the cleared settings.
        if (this.visualScript.carScript.wheels.Length == 1)
        {
            this.steered = false;
            this.inverseSteer = false;
            this.camber = 0f;
        }        
        // Two wheels that are not on a single axle also get no camber.
        if (((this.visualScript.carScript.wheels.Length == 2) && (!(this.visualScript.carScript.singleAxle))))
        {
            this.camber = 0f;
        }        
        this.initialSteered = this.steered;
        this.initialInverseSteer = this.inverseSteer;
        this.initialRadius = this.wheelCol.radius;
        this.initialGrip = this.grip;
        this.initialSideGrip = this.sideGrip;
        // Keeps width at least 0.01 under the collider radius: radius 0.4 with width 0.5 gives
        // 0.39; rimWidth is capped the same way by poppedRadius.
        this.width = Mathf.Min(this.width, (this.wheelCol.radius - 0.01f));
        this.rimWidth = Mathf.Min(this.rimWidth, (this.poppedRadius - 0.01f));
        // Adds 0.1 per unit of width over 0.15: width 0.35 gives 1.02, and a width under 0.15
        // gives less than 1.
        this.wideFric = (1f + ((this.width - 0.15f) * 0.1f));
        // The capsules are only sized when both exist; they also need the WheelEnhance parts
        // fetched by Main.
        if (this.vertCol && this.wideCol)
        {
            Vector3 vertColPosition = this.vertCol.transform.localPosition;
            // The vertical capsule sits half a radius up and is one radius tall, while the wide
            // capsule spans the full diameter.
            vertColPosition.y = this.wheelCol.radius * 0.5f;
            this.vertCol.transform.localPosition = vertColPosition;
            this.wideCol.radius = this.width;
            this.vertCol.radius = this.width;
            this.wideCol.height = (this.wheelCol.radius * 2f);
            this.vertCol.height = this.wheelCol.radius;
            this.wideEnhance.poppedRadius = this.rimWidth;
            this.wideEnhance.poppedHeight = (this.poppedRadius * 2f);
            this.vertEnhance.poppedRadius = this.rimWidth;
            this.vertEnhance.poppedHeight = this.poppedRadius;
            this.wideEnhance.carScript = this.visualScript.carScript;
            this.vertEnhance.carScript = this.visualScript.carScript;
        }        
    }

    public virtual void FixedUpdate()
    {
        if ((this.caster != 0f))
        {
            // Camber follows steering: caster 5 at a steer angle of 30 gives a camber of 1.5; a
            // caster of zero leaves camber as set.
            this.camber = (this.caster * this.wheelCol.steerAngle) * 0.01f;
        }        
        if ((!(this.steered)))
        {
            // Reset on every physics step, so unsteered wheels stay straight whatever steering is
            // written to the collider.
            this.wheelCol.steerAngle = 0f;
        }        
    }

    public virtual void OnDrawGizmosSelected()
    {
        // The first call only caches the collider and draws nothing; drawing starts on the next
        // call.
        if (this.wheelCol == null)
        {
            this.wheelCol = (WheelCollider)this.GetComponent(typeof(WheelCollider));
        }
        else
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.white;
            // White lines show the collider radius across the width, yellow ones the popped radius
            // across rimWidth, each as four cross lines.
            Gizmos.DrawLine(this.visualWheel.TransformPoint(0f, this.wheelCol.radius, (-this.width)), this.visualWheel.TransformPoint(0f, this.wheelCol.radius, this.width));
            Gizmos.DrawLine(this.visualWheel.TransformPoint(0f, (-this.wheelCol.radius), (-this.width)), this.visualWheel.TransformPoint(0f, (-this.wheelCol.radius), this.width));
            Gizmos.DrawLine(this.visualWheel.TransformPoint(this.wheelCol.radius, 0f, (-this.width)), this.visualWheel.TransformPoint(this.wheelCol.radius, 0f, this.width));
            Gizmos.DrawLine(this.visualWheel.TransformPoint((-this.wheelCol.radius), 0f, (-this.width)), this.visualWheel.TransformPoint((-this.wheelCol.radius), 0f, this.width));
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(this.visualWheel.TransformPoint(0f, this.poppedRadius, (-this.rimWidth)), this.visualWheel.TransformPoint(0f, this.poppedRadius, this.rimWidth));
            Gizmos.DrawLine(this.visualWheel.TransformPoint(0f, (-this.poppedRadius), (-this.rimWidth)), this.visualWheel.TransformPoint(0f, (-this.poppedRadius), this.rimWidth));
            Gizmos.DrawLine(this.visualWheel.TransformPoint(this.poppedRadius, 0f, (-this.rimWidth)), this.visualWheel.TransformPoint(this.poppedRadius, 0f, this.rimWidth));
            Gizmos.DrawLine(this.visualWheel.TransformPoint((-this.poppedRadius), 0f, (-this.rimWidth)), this.visualWheel.TransformPoint((-this.poppedRadius), 0f, this.rimWidth));
            var angle = 0f;
            // Steps of 0.1 radians up to just under 2 pi, about 63 segments, drawing each circle
            // on both faces.
            while ((angle < 6.28f))
            {
                Gizmos.color = Color.white;
                Gizmos.DrawLine(this.visualWheel.TransformPoint((this.wheelCol.radius * Mathf.Sin(angle)), (this.wheelCol.radius * Mathf.Cos(angle)), (-this.width)), this.visualWheel.TransformPoint((this.wheelCol.radius * Mathf.Sin((angle + 0.1f))), (this.wheelCol.radius * Mathf.Cos((angle + 0.1f))), (-this.width)));
                Gizmos.DrawLine(this.visualWheel.TransformPoint((this.wheelCol.radius * Mathf.Sin(angle)), (this.wheelCol.radius * Mathf.Cos(angle)), this.width), this.visualWheel.TransformPoint((this.wheelCol.radius * Mathf.Sin((angle + 0.1f))), (this.wheelCol.radius * Mathf.Cos((angle + 0.1f))), this.width));
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(this.visualWheel.TransformPoint((this.poppedRadius * Mathf.Sin(angle)), (this.poppedRadius * Mathf.Cos(angle)), (-this.rimWidth)), this.visualWheel.TransformPoint((this.poppedRadius * Mathf.Sin((angle + 0.1f))), (this.poppedRadius * Mathf.Cos((angle + 0.1f))), (-this.rimWidth)));
                Gizmos.DrawLine(this.visualWheel.TransformPoint((this.poppedRadius * Mathf.Sin(angle)), (this.poppedRadius * Mathf.Cos(angle)), this.rimWidth), this.visualWheel.TransformPoint((this.poppedRadius * Mathf.Sin((angle + 0.1f))), (this.poppedRadius * Mathf.Cos((angle + 0.1f))), this.rimWidth));
                angle = (angle + 0.1f);
            }            
        }        
    }

    public virtual void Main()
    {
        // Each part is fetched only when its capsule is assigned.
        if (this.wideCol)
        {
            this.wideEnhance = (WheelEnhance)this.wideCol.GetComponent(typeof(WheelEnhance));
        }
        if (this.vertCol)
        {
            this.vertEnhance = (WheelEnhance)this.vertCol.GetComponent(typeof(WheelEnhance));
        }
    }
}
