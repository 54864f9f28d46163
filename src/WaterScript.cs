/*
 * Applies water forces to any rigidbody whose collider stays inside this trigger: drag against its
 * motion, a push along the flow vector, and upward lift for vehicles. forceFactor is recomputed on
 * every call and scales all three forces, so toggling ignoreWheelColliders takes effect on the
 * next contact.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterScript : MonoBehaviour
{
    public WaterScript()
    {
        this.forceFactor = 1;
    }

    public virtual void OnTriggerStay(Collider trig)
    {
        this.forceFactor = (!this.ignoreWheelColliders ? 1 : 3);
        if (trig.attachedRigidbody != null &&
            (!this.ignoreWheelColliders ||
             (this.ignoreWheelColliders &&
              trig.GetType() != typeof(WheelCollider) &&
              trig.GetComponent(typeof(WheelEnhance)) == null)))
        {
            // Drag scales with 0.1 times (1 minus the alignment of the motion with the flow): a
            // body moving exactly along the flow gets none, and one moving straight against it
            // gets 0.2 times its velocity, times forceFactor.
            trig.attachedRigidbody.AddForceAtPosition(
                -trig.attachedRigidbody.GetPointVelocity(trig.bounds.center) *
                (0.1f -
                 0.1f *
                 Vector3.Dot(this.flow.normalized,
                             trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).normalized)) *
                this.forceFactor, trig.bounds.center, ForceMode.Acceleration);
            // Pushes while the body is slower than the flow or heading more than about 26 degrees
            // off it (dot below 0.9); the default force mode means heavier bodies accelerate less.
            if (trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).sqrMagnitude < this.flow.sqrMagnitude ||
                !(Vector3.Dot(this.flow.normalized,
                              trig.attachedRigidbody.GetPointVelocity(trig.bounds.center).normalized) >= 0.9f))
                trig.attachedRigidbody.AddForceAtPosition(this.flow * 100 * this.forceFactor, trig.bounds.center);

            // Lift only reaches vehicles, and only when the flow does not point down; for example,
            // density 1 gives 0.2 g times forceFactor, and density 2 or more gives none.
            if (trig.attachedRigidbody.GetComponent(typeof(VehicleParent)) != null && !(this.flow.y < 0))
                trig.attachedRigidbody.AddForceAtPosition(
                    -Physics.gravity * 0.2f *
                    Mathf.Clamp(
                        2 - ((VehicleParent)trig.attachedRigidbody.GetComponent(typeof(VehicleParent))).
                                 density, 0, 2) * this.forceFactor, trig.bounds.center, ForceMode.Acceleration);
        }
    }

    public Vector3 flow;

    public bool ignoreWheelColliders;

    private float forceFactor;
}
