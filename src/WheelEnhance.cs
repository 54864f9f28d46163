/*
 * Makes a capsule collider follow its parent wheel collider's steer angle and camber every physics
 * step, and changes the friction of its own physics material from handbrake and brake input. Main
 * builds that material and finds the parent components; Start and FixedUpdate use wheelColScript,
 * wheelCol and mat, which only Main assigns, so Main must run first. Nothing in this class assigns
 * carScript.
 */
using System;
using UnityEngine;

[Serializable]
public class WheelEnhance : MonoBehaviour
{
    public WheelEnhance()
    {
    }

    public virtual void Start()
    {
        // Sideways friction along the local right axis is half of grip times wideFric; for
        // example, grip 1 and wideFric 2 give 1.
        this.mat.dynamicFriction2 = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.5f;
        this.mat.staticFriction2 = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.5f;
    }

    public virtual void FixedUpdate()
    {
        // Euler angles come back as a copy, so each change is written back as a whole vector.
        Vector3 steerAngles = this.transform.localEulerAngles;
        steerAngles.y = this.wheelCol.steerAngle;
        this.transform.localEulerAngles = steerAngles;
        Vector3 camberAngles = this.transform.localEulerAngles;
        camberAngles.z = this.wheelColScript.camber;
        this.transform.localEulerAngles = camberAngles;
        // The handbrake applies only when the wheel allows it and the button is held, and it gives
        // the main direction the same friction as the sideways direction.
        if (this.wheelColScript.ebrake && Input.GetButton(ControlScript.ebrakeButtonStatic))
        {
            this.mat.dynamicFriction = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.5f;
            this.mat.staticFriction = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.5f;
            this.mat.frictionCombine = PhysicMaterialCombine.Average;
        }
        else if (!this.carScript.autoShift && !(Input.GetAxis(ControlScript.brakeAxisStatic) <= 0))
        {
            // A manual brake scales friction by 0.3 times the axis value; for example, grip 1,
            // wideFric 1 and an axis of 0.5 give 0.15.
            this.mat.dynamicFriction = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.3f *
                                       Input.GetAxis(ControlScript.brakeAxisStatic);
            this.mat.staticFriction = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.3f *
                                      Input.GetAxis(ControlScript.brakeAxisStatic);
            this.mat.frictionCombine = PhysicMaterialCombine.Average;
        }
        else
        {
            // With no braking, friction drops to zero and the lower value is used in contacts, so
            // the capsule adds no grip in its main direction.
            this.mat.dynamicFriction = 0;
            this.mat.staticFriction = 0;
            this.mat.frictionCombine = PhysicMaterialCombine.Minimum;
        }
    }

    public virtual void Main()
    {
        // Both lookups expect the components on the direct parent transform.
        this.wheelColScript =
            (CarWheelColScript)this.transform.parent.GetComponent(typeof(CarWheelColScript));
        this.wheelCol =
            (WheelCollider)this.transform.parent.GetComponent(typeof(WheelCollider));
        // Each wheel gets its own material, so changing its friction leaves other colliders alone.
        this.mat = new PhysicMaterial();
        this.mat.frictionDirection2 = Vector3.right;
        this.mat.dynamicFriction2 = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.5f;
        this.mat.staticFriction2 = this.wheelColScript.grip * this.wheelColScript.wideFric * 0.5f;
        this.mat.bounciness = 0.5f;
        this.mat.bounceCombine = PhysicMaterialCombine.Average;
        ((CapsuleCollider)this.GetComponent(typeof(CapsuleCollider))).material = this.mat;
    }

    private CarWheelColScript wheelColScript;

    private WheelCollider wheelCol;

    [NonSerialized]
    public VehicleParent carScript;

    [NonSerialized]
    public PhysicMaterial mat;

    [NonSerialized]
    public float poppedRadius;

    [NonSerialized]
    public float poppedHeight;
}
