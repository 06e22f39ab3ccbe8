/*
 * Drives a four-wheeled vehicle through WheelColliders on the owning client only. Each physics
 * step reads the axes and Space into fields, applies motor torque to the front wheels, brake
 * torque to all four, and steering to the front pair. It then copies each collider's world pose
 * onto its visual wheel. The later steps read the fields GetInput fills, so this order matters.
 */
using UnityEngine;
using Photon.Pun;
public class CarController : MonoBehaviourPunCallbacks
{
    private float horizontalInput;
    private float verticalInput;
    private float currentSteerAngle;
    private float currentbreakForce;
    private bool isBreaking;

    [SerializeField] private float motorForce;
    [SerializeField] private float breakForce;
    [SerializeField] private float maxSteerAngle;
    [SerializeField] private WheelCollider frontLeftWheelCollider;
    [SerializeField] private WheelCollider frontRightWheelCollider;
    [SerializeField] private WheelCollider rearLeftWheelCollider;
    [SerializeField] private WheelCollider rearRightWheelCollider;

    [SerializeField] private Transform frontLeftWheelTransform;
    [SerializeField] private Transform frontRightWheelTransform;
    [SerializeField] private Transform rearLeftWheelTransform;
    [SerializeField] private Transform rearRightWheelTransform;

    #region Update
    /// <summary>
    /// WheelCollider torques act in the physics step, hence FixedUpdate; non-owners skip
    /// everything, so this script never moves their wheel meshes.
    /// </summary>
    private void FixedUpdate()
    {
        if (photonView.IsMine)
        {
            GetInput();
            HandleMotor();
            HandleSteering();
            UpdateWheels();
        }

    }
    void GetInput()
    {
        horizontalInput = Input.GetAxis("Horizontal");
        verticalInput = Input.GetAxis("Vertical");
        isBreaking = Input.GetKey(KeyCode.Space);
    }
    private void HandleMotor()
    {
        // E.g. a vertical axis of 0.5 with motorForce 1000 gives 500 torque on each front wheel;
        // negative axis values drive in reverse.
        frontLeftWheelCollider.motorTorque = verticalInput * motorForce;
        frontRightWheelCollider.motorTorque = verticalInput * motorForce;
        // Braking is all or nothing: the full breakForce while Space is held, and zero otherwise,
        // which also releases the brakes.
        currentbreakForce = isBreaking ? breakForce : 0f;
        ApplyBreaking();
    }
    private void ApplyBreaking()
    {
        frontRightWheelCollider.brakeTorque = currentbreakForce;
        frontLeftWheelCollider.brakeTorque = currentbreakForce;
        rearLeftWheelCollider.brakeTorque = currentbreakForce;
        rearRightWheelCollider.brakeTorque = currentbreakForce;
    }

    private void HandleSteering()
    {
        // E.g. horizontalInput -1 with maxSteerAngle 30 sets both front wheels to -30 degrees.
        currentSteerAngle = maxSteerAngle * horizontalInput;
        frontLeftWheelCollider.steerAngle = currentSteerAngle;
        frontRightWheelCollider.steerAngle = currentSteerAngle;
    }

    private void UpdateWheels()
    {
        UpdateSingleWheel(frontLeftWheelCollider, frontLeftWheelTransform);
        UpdateSingleWheel(frontRightWheelCollider, frontRightWheelTransform);
        UpdateSingleWheel(rearRightWheelCollider, rearRightWheelTransform);
        UpdateSingleWheel(rearLeftWheelCollider, rearLeftWheelTransform);
    }

    private void UpdateSingleWheel(WheelCollider wheelCollider, Transform wheelTransform)
    {
        Vector3 pos;
        Quaternion rot;
        // GetWorldPose gives the simulated wheel position and rotation, including suspension
        // travel and spin.
        wheelCollider.GetWorldPose(out pos, out rot);
        wheelTransform.rotation = rot;
        wheelTransform.position = pos;
    }
    #endregion
}
