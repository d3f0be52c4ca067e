/*
 * Drives a two-wheeled rover that switches between a DRIVE state, where input spins the wheels,
 * and a FLIGHT state, where input rotates the body. Each FixedUpdate first decides the state from
 * wheel contact, thrust input and whether the wheel Rigidbodies exist. The Update* methods then
 * fill per-step force and torque fields, and the Apply* methods spend them and reset them to zero.
 * A state change swaps the angular drag, the suspension springs and the gravity message, then
 * raises OnDrive or OnFlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoverMotor : MonoBehaviour
{
    /// <summary>
    /// Steering input read every physics step; its sign is inverted into torque, so a positive
    /// value yields negative z torque.
    /// </summary>
    public float controlAxis;

    public float driveMaxTorque = 50;
    public float driveMaxJumpSpeed = 1f;

    public float flightMaxThrust = 10f;
    public float flightMaxTorque = 1.5f;

    public float toFlightDelay = 0.5f;

    /// <summary>
    /// While true the rover is held in FLIGHT and full thrust is added every step.
    /// </summary>
    public bool controlThrust = false;

    [SerializeField] private RoverStates roverState = RoverStates.FLIGHT;
    public RoverStates RoverState { get { return roverState; } }

    private bool onGround = false;

    float flightSuspensionDamper = 10000;
    float groundSuspensionDamper = 100;

    float flightSuspensionSrping = 200000f;
    float groundSuspensionSpring = 2000f;

    float flightAngularDrag = 4;
    float driveAngularDrag = 0.05f;

    internal WheelSensor wheelFront = null;
    internal WheelSensor wheelBack = null;

    /// <summary>
    /// Per-step accumulators filled by the Update* methods and zeroed by the matching Apply*
    /// method, so each value acts for one FixedUpdate only.
    /// </summary>
    private float thrustForce;
    private float torque;
    private float driveTorque;
    private float jumpForce;

    [HideInInspector] public Rigidbody frontWheelRigidbody;
    [HideInInspector] public Rigidbody backWheelRigidbody;

    private Rigidbody bodyRigidbody;

    private ConfigurableJoint frontJoint;
    private ConfigurableJoint backJoint;

    private SoftJointLimitSpring groundSpring;
    private SoftJointLimitSpring flightSpring;

    public Action OnDrive;
    public Action OnFlight;

    private void Start()
    {
        // Child paths are fixed; if a child is missing, Find returns null and the GetComponent
        // call throws.
        wheelFront = transform.Find("SuspensionFront/WheelFront").GetComponent<WheelSensor>();
        wheelBack = transform.Find("SuspensionBack/WheelBack").GetComponent<WheelSensor>();

        frontWheelRigidbody = transform.Find("SuspensionFront/WheelFront").GetComponent<Rigidbody>();
        backWheelRigidbody = transform.Find("SuspensionBack/WheelBack").GetComponent<Rigidbody>();

        bodyRigidbody = gameObject.GetComponent<Rigidbody>();

        frontJoint = transform.Find("SuspensionFront").GetComponent<ConfigurableJoint>();
        backJoint = transform.Find("SuspensionBack").GetComponent<ConfigurableJoint>();

        // SoftJointLimitSpring is a struct, so both fields are separate copies of the front
        // joint's spring, each given its own damper and spring; both joints later receive these
        // same copies.
        groundSpring = frontJoint.linearLimitSpring;
        groundSpring.damper = groundSuspensionDamper;
        groundSpring.spring = groundSuspensionSpring;
        flightSpring = frontJoint.linearLimitSpring;
        flightSpring.damper = flightSuspensionDamper;
        flightSpring.spring = flightSuspensionSrping;

        // Registers the body and both wheels with the same EnterGravityKeep message and flags.
        MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, false, false);
        MessageSystem.Broadcast("EnterGravityKeep", frontWheelRigidbody.gameObject, true, false, false);
        MessageSystem.Broadcast("EnterGravityKeep", backWheelRigidbody.gameObject, true, false, false);
    }

    private void FixedUpdate()
    {
        // && binds tighter than ||, so this means either wheel exists and is grounded.
        if (wheelFront != null && wheelFront.isGrounded || wheelBack != null && wheelBack.isGrounded)
        {
            onGround = true;
        }
        else
        {
            onGround = false;
        }

        // Thrust input or a null wheel reference forces FLIGHT; the setters run only on a change,
        // so each callback fires once per transition.
        if (controlThrust || frontWheelRigidbody == null || backWheelRigidbody == null)
        {
            if (roverState != RoverStates.FLIGHT)
            {
                roverState = RoverStates.FLIGHT;
                SetFlightProperties();
            }
        }
        else
        {
            // Without thrust, DRIVE is entered only on touching ground and is kept after lift-off;
            // a front wheel in the air with the back wheel grounded still counts as ground.
            if (onGround && roverState != RoverStates.DRIVE)
            {
                roverState = RoverStates.DRIVE;
                SetDriveProperties();
            }
        }

        if (roverState == RoverStates.DRIVE)
        {
            UpdateDrive();
            UpdateThrust();
        }
        else
        {
            UpdateRotation();
            UpdateThrust();
        }

        // All four apply steps run in both states. ApplyThrust must come before
        // ApplyThrustToWheels because each one consumes thrustForce and sets it to zero, so with
        // no wheels the body gets the scaled thrust.
        ApplyRotation();
        ApplyThrust();
        ApplyThrustToWheels();
        ApplyDrive();
    }

    private void SetFlightProperties()
    {
        // Flight uses the higher angular drag and the stiffer, more damped spring.
        bodyRigidbody.angularDrag = flightAngularDrag;

        MessageSystem.Broadcast("ChangeGravitySettings", gameObject, true, false, false);

        if (frontWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", frontWheelRigidbody.gameObject, true, false, false);
            frontJoint.linearLimitSpring = flightSpring;
        }
        if (backWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", backWheelRigidbody.gameObject, true, false, false);
            backJoint.linearLimitSpring = flightSpring;
        }

        if (OnFlight != null)
            OnFlight();
    }

    private void SetDriveProperties()
    {
        bodyRigidbody.angularDrag = driveAngularDrag;

        // Differs from the flight broadcast only in its last flag.
        MessageSystem.Broadcast("ChangeGravitySettings", gameObject, true, false, true);

        if (frontWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", frontWheelRigidbody.gameObject, true, false, true);
            frontJoint.linearLimitSpring = groundSpring;
        }
        if (backWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", backWheelRigidbody.gameObject, true, false, true);
            backJoint.linearLimitSpring = groundSpring;
        }

        if (OnDrive != null)
            OnDrive();
    }

    private void ChangeSuspensionLevel(bool wheelsOnGround)
    {
        if (wheelsOnGround == true)
        {
            // Swaps both joints' springs without touching state, drag or callbacks.
            frontJoint.linearLimitSpring = groundSpring;
            backJoint.linearLimitSpring = groundSpring;
        }
        else
        {
            frontJoint.linearLimitSpring = flightSpring;
            backJoint.linearLimitSpring = flightSpring;
        }
    }

    private void UpdateRotation()
    {
        if (controlAxis != 0)
        {
            // E.g. controlAxis 1 with flightMaxTorque 1.5 gives torque -1.5.
            torque = -flightMaxTorque * controlAxis;
        }
    }

    private void UpdateThrust()
    {
        if (controlThrust)
        {
            // Thrust is all-or-nothing at flightMaxThrust and is not scaled by any input.
            thrustForce = flightMaxThrust;
        }
    }

    private void UpdateDrive()
    {
        if (controlAxis != 0)
        {
            driveTorque = -driveMaxTorque * controlAxis;
        }
    }

    private void ApplyThrust()
    {
        // Thrust goes to the body only when both wheels are gone, cut to 30% along its local up;
        // e.g. 10 becomes 3.
        if (frontWheelRigidbody == null && backWheelRigidbody == null)
        {
            thrustForce *= 0.3f;

            bodyRigidbody.AddRelativeForce(0, thrustForce, 0);
            thrustForce = 0;
        }
    }

    private void ApplyThrustToWheels()
    {
        // Splits thrust evenly along the body's up vector; e.g. 10 gives each existing wheel 5.
        if (frontWheelRigidbody != null)
            frontWheelRigidbody.AddForce(transform.up * thrustForce * 0.5f);
        if (backWheelRigidbody != null)
            backWheelRigidbody.AddForce(transform.up * thrustForce * 0.5f);
        thrustForce = 0;
    }

    private void ApplyRotation()
    {
        // Torque shrinks with each missing wheel, to 30% with none and 50% with one; e.g. -1.5
        // with one wheel becomes -0.75, applied about world z.
        if (frontWheelRigidbody == null && backWheelRigidbody == null)
        {
            torque *= 0.3f;
        }
        else if (frontWheelRigidbody == null || backWheelRigidbody == null)
        {
            torque *= 0.5f;
        }
        bodyRigidbody.AddTorque(0, 0, torque);
        torque = 0;
    }

    private void ApplyRotationToWheels()
    {
        // Opposite forces along body up on the back and front wheels, scaled by torque, tip the
        // rover without torquing the body directly.
        if (backWheelRigidbody != null)
            backWheelRigidbody.AddForce(-transform.up * torque);
        if (frontWheelRigidbody != null)
            frontWheelRigidbody.AddForce(transform.up * torque);
        torque = 0;
    }

    private void ApplyDrive()
    {
        if (frontWheelRigidbody != null)
        {
            // The null check uses the Rigidbody fields, but the torque goes through the
            // WheelSensor's own Rigidbody, about world z.
            wheelFront.GetComponent<Rigidbody>().AddTorque(0, 0, driveTorque);
        }
        if (backWheelRigidbody != null)
        {
            wheelBack.GetComponent<Rigidbody>().AddTorque(0, 0, driveTorque);
        }
        driveTorque = 0;
    }

    private void ApplyJump()
    {
        // VelocityChange ignores mass, so jumpForce acts directly as a change in speed along local
        // up.
        bodyRigidbody.AddRelativeForce(0, jumpForce, 0, ForceMode.VelocityChange);
        jumpForce = 0;
    }
}
