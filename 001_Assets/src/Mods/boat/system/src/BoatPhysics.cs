/*
 * Each physics step reads the SWInput axes, yaws the body with relative torque, drives it along
 * its local forward axis, optionally pushes it down, then adds a roll-righting torque. Inputs
 * within ±0.01 are ignored, and negative throttle is clamped to zero unless ReverseAllowed is set.
 */
using UnityEngine;

[AddComponentMenu("")]
public class BoatPhysicsBaseInternal : MonoBehaviour
{
    public float DownwardPressure;
    public bool ReverseAllowed;
    internal float OriginalSpeed;

    public bool StabilityCorrect = true;

    public float UprightStability = 0.3f;  // How quickly the boat rights itself. 
    public float UprightSpeed = 2f;  // How quickly the boat is able to turn. 

    public ForceMode RotationForce = ForceMode.VelocityChange;
    public ForceMode AccellerateForce = ForceMode.VelocityChange;

    public float Speed = 2f;
    public float Steering = 1f;

    public void Awake()
    {
        OriginalSpeed = Speed;
    }

    public void FixedUpdate()
    {
        float fMovement = SWInput.Vertical;

        if(!ReverseAllowed) 
        {
            if(fMovement < 0)
            {
                fMovement = 0;
            }
        }

        float fTurn = SWInput.Horizontal;

        Rigidbody body = GetComponent<Rigidbody>();

        if (fTurn > 0.01f || fTurn < -0.01f)
        {
            body.AddRelativeTorque(0.0f, fTurn * Steering, 0.0f, RotationForce);
        }

        if (fMovement > 0.01f || fMovement < -0.01f)
        {
            body.AddRelativeForce(0.0f, 0.0f, fMovement * Speed, AccellerateForce);
        }

        if(DownwardPressure > 0)
        {
            // VelocityChange ignores mass, so vertical velocity drops by DownwardPressure on every
            // fixed step.
            body.AddForce(0.0f, -DownwardPressure, 0.0f, ForceMode.VelocityChange);
        }

        // Stability Code
        // Do not run if disabled
        if (StabilityCorrect)
        {
            // Predicts where the up vector will point after spinning at the current angular
            // velocity for UprightStability/UprightSpeed seconds, which is 0.15 s with the
            // defaults.
            Vector3 tiff = Quaternion.AngleAxis(body.angularVelocity.magnitude * Mathf.Rad2Deg * UprightStability / UprightSpeed, body.angularVelocity) * transform.up;
            Vector3 dir = Vector3.Cross(tiff, Vector3.up);

            // Keeping only the component along the forward axis corrects roll and leaves pitch
            // alone.
            dir = Vector3.Project(dir, transform.forward);

            // Torque grows with UprightSpeed squared, so the default of 2 scales it by 4.
            body.AddTorque(dir * UprightSpeed * UprightSpeed);
        }
    }
}
