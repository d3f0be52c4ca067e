/*
 * Turns the control fields into physics each FixedUpdate. A held axis gives a torque about z of
 * -maxTorque × axis, so an axis of 1 gives -1.5. Held thrust gives a relative upward force of
 * maxThrust. Both values are zeroed after being applied, so nothing persists once input is
 * released.
 */
using UnityEngine;

public class CapsuleMotor : MonoBehaviour
{
    public float controlAxis;
    public bool controlThrust;

    private float thrustForce;
    private float torque;

    public float maxThrust = 10f;
    public float maxTorque = 1.5f;

    void Start()
    {
    }

    void Update()
    {
    }


    void FixedUpdate()
    {

        UpdateRotation();
        UpdateThrust();

        ApplyRotation();
        ApplyThrust();

    }

    void UpdateRotation()
    {
        if (controlAxis != 0f)
        {
            torque = -maxTorque * controlAxis;
        }

    }

    void UpdateThrust()
    {
        if (this.controlThrust)
        {
            thrustForce = maxThrust;
        }
    }

    void ApplyThrust()
    {
        this.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0f, thrustForce, 0f));
        thrustForce = 0f;
    }

    void ApplyRotation()
    {
        this.GetComponent<Rigidbody>().AddTorque(new Vector3(0f, 0f, torque));
        torque = 0f;
    }
}
