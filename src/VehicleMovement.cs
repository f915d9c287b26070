/*
 * Drives a hovering car through its Rigidbody. FixedTick reads forward speed, holds the car above
 * the ground with PID-scaled forces and applies thrust, drag, braking and sideways grip. Tick
 * handles gear shifts, drift detection, NOS toggling, ground alignment with steering torque, and
 * body shake. Input comes from PlayerInput, and while the Car is inactive that input is
 * overwritten to coast and brake. Drifting turns NOS off, loosens grip and refills nosAmount,
 * which NOS then drains.
 */
using UnityEngine;

[RequireComponent(typeof(Car))]
public class VehicleMovement : MonoBehaviour, IUpdateOptimizer
{
    [Header("Drive Settings")]
    public float driveForce = 17f;
    public float slowVelFactor = 0.99f;
    public float brakeVelFactor = 0.95f;
    public float angleOfRoll = 30;
    public float turnAmount = 2;
    public float shakeAmount = 0.5f;
    public float minimumTurnSpeed = 50f;
    public float speed; 
    public LayerMask groundLayer;

    [Header("Hover Settngs")]
    public float hoverHeight = 1.5f;
    public float maxGroundDis = 5;
    public float hoverForce = 300f;
    public float terminalVelocity = 100f;
    public float hoverGravity = 20f;
    public float fallGravity = 80f;

    public PIDController hoverPID;

    [Header("Physics Settings")]
    public Transform shipBody;

    [Header("GearSettings")]
    [SerializeField] private int gear = 1;
    int gearCount = 5;
    /// <summary>
    /// These are upshift thresholds indexed by gear. Gear starts at 1 and stops rising at index 4,
    /// so shifts happen at 40, 60 and 80.
    /// </summary>
    int[] maxSpeedsPerGear = { 20, 40, 60, 80, 100 };
    float normalRollAngle = 5;
    float driftRollAngle = 35;

    float normalTurnAmount = 1;
    float driftTurnAmount = 1;


    [Header("Drift Settings")]
    public bool drifting;
    public float driftEndTimer;
    float driftMultiplier;

    [HideInInspector]
    public float driftAmount;


    [Header("NOS Settings")]
    public float maxNos;
    public float nosAmount;
    public bool onNOS;

    Rigidbody rigidBody;
    [HideInInspector]

    public PlayerInput playerInput;
    [HideInInspector]

    public Car thisCar;
    VehicleAVFX vfx;
    float drag;
    [HideInInspector]
    public bool isOnGround;
    Vector3 origionalShipBodyPos;


    [SerializeField]
    Vector3 groundNormal;

    private void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        playerInput = GetComponent<PlayerInput>();
        thisCar = GetComponent<Car>();
        vfx = GetComponent<VehicleAVFX>();

        // Drag is set so thrust and drag cancel at terminalVelocity: 17 / 100 gives 0.17, and 17 -
        // 0.17 * 100 = 0.
        drag = driveForce / terminalVelocity;
        origionalShipBodyPos = Vector3.zero;
        gear = 1;
        driftRollAngle = angleOfRoll;
        driftTurnAmount = turnAmount;
    }

    public void Tick()
    {
        HandleShifts();
        HandleDrifting();
        HandleNOS();
        CalculateRotation(groundNormal);
        CarShake();
    }

    public void FixedTick()
    {
        // This is only the forward part of velocity. Reversing makes it negative, which flips the
        // sign of the steering and visual terms that use it.
        speed = Vector3.Dot(rigidBody.velocity, transform.forward);
        if (!thisCar.isActive)
        {
            playerInput.rudder = 0;
            playerInput.thruster = 0;
            playerInput.braking = true;
        }

        CalculateHover(ref groundNormal);
        CalculatePropulsion();
    }


    public void CalculateHover(ref Vector3 norm)
    {
        // The ray starts one world unit above the pivot, so hit.distance includes that offset when
        // it is compared with hoverHeight.
        Ray ray = new Ray(transform.position + Vector3.up, -transform.up);
        isOnGround = Physics.Raycast(ray, out RaycastHit hit, maxGroundDis, groundLayer);

        if (isOnGround)
        {

            
            float distance = hit.distance;
         
            
            norm = hit.normal.normalized;
            // The PID output scales the push along the surface normal. The pull back toward the
            // surface grows with distance: distance 2 gives 20 * 2 = 40. Acceleration mode ignores
            // mass.
            float forceFactor = hoverPID.Seek(hoverHeight, distance);

            Vector3 upForce = norm * hoverForce * forceFactor;
            Vector3 downForce = -norm * hoverGravity * distance;

            rigidBody.AddForceAtPosition(upForce, transform.position, ForceMode.Acceleration);
            rigidBody.AddForceAtPosition(downForce, transform.position, ForceMode.Acceleration);
        }
        else
        {
            norm = Vector3.up;
            Vector3 freeFallForce = -norm * fallGravity;
            rigidBody.AddForce(freeFallForce, ForceMode.Acceleration);
        }
    }

    public void CalculateHoverFourWheels(ref Vector3 norm)
    {
        Ray ray = new Ray(transform.position, -transform.up);
        isOnGround = Physics.Raycast(ray, out RaycastHit hit, maxGroundDis, groundLayer);
        if (isOnGround)
        {
            // Casts one 1-unit ray per wheel, so vfx.WheelTrans needs at least as many entries as
            // vfx.wheels. norm ends as the normal under the last wheel that hit.
            for (int i = 0; i < vfx.wheels.Length; i++)
            {
                ray = new Ray(vfx.WheelTrans[i].position, -transform.up);
                if (Physics.Raycast(ray, out  hit, 1, groundLayer))
                {
                    float distance = hit.distance;
                    norm = hit.normal.normalized;

                    float forceFactor = hoverPID.Seek(hoverHeight, distance);

                    Vector3 upForce = norm * hoverForce * forceFactor;
                    Vector3 downForce = -norm * hoverGravity * distance;

                    rigidBody.AddForce(downForce, ForceMode.Acceleration);
                    rigidBody.AddForceAtPosition(upForce, vfx.WheelTrans[i].position, ForceMode.Acceleration);
                }
            }
        }
        else
        {
            onNOS = false;
            norm = Vector3.up;
            Vector3 freeFallForce = -norm * fallGravity;
            rigidBody.AddForce(freeFallForce, ForceMode.Acceleration);
        }
    }

    void CalculateRotation(Vector3 groundNorml)
    {
        float velFactor = speed / terminalVelocity / 2;

        var forward = Vector3.ProjectOnPlane(transform.forward, groundNorml);
        var groundRot = Quaternion.LookRotation(forward, groundNorml);

        float alignRate = 10;

        if (!isOnGround)
        {
            alignRate = 1;
        }
        rigidBody.MoveRotation(Quaternion.Lerp(rigidBody.rotation, groundRot, Time.deltaTime * alignRate));

        float currentTurnAmount = normalTurnAmount;
        float currentRollAngle = normalRollAngle;

        if (drifting)
        {
            currentRollAngle = driftRollAngle;
            currentTurnAmount = driftTurnAmount;
        }

        // Below minimumTurnSpeed the drift turn rate is used. If the car is also drifting, that
        // rate doubles, so 2 becomes 4.
        if(speed < minimumTurnSpeed)
        {
            currentTurnAmount = driftTurnAmount; // making it act like drift mode by changeing the turn amount because it feels more responsive
        }

        if (speed < minimumTurnSpeed && drifting)
        {
            currentTurnAmount = driftTurnAmount * 2; // making it act like drift mode by changeing the turn amount because it feels more responsive
        }


        // Example: drifting with angleOfRoll 30, rudder 1, speed 50 and terminalVelocity 100 gives
        // velFactor 0.25 and targetAngle -15. shipBody then yaws 7.5 degrees.
        float targetAngle = currentRollAngle * -playerInput.rudder * velFactor * 2; // get where the body needs to be for visuals

        // The torque is the gap between the wanted yaw rate (rudder times turn amount) and the
        // current one, scaled by velFactor. Turning therefore settles at that rate instead of
        // growing, and is weaker at low speed.
        float turnTorque = (playerInput.rudder * currentTurnAmount) - rigidBody.angularVelocity.y; // turn the car
        rigidBody.AddRelativeTorque(0, turnTorque * velFactor, 0, ForceMode.VelocityChange);

        Quaternion targetRotation = transform.rotation * Quaternion.Euler(0, -targetAngle / 2, 0); // get the targetrotation 
        shipBody.rotation = Quaternion.Slerp(shipBody.rotation, targetRotation, Time.deltaTime * 10); // execute
    }

    void HandleNOS()
    {
        // nosInput toggles NOS on every frame it is true, so it must be true only on the press
        // frame. Toggling works only on the ground and outside a drift.
        if (playerInput.nosInput && isOnGround && !drifting)
        {
            onNOS = !onNOS;
            if (onNOS)
            {
                vfx.nosStart.Play();
                vfx.nosLoop.Play();
                if (!vfx.nosEffect.activeInHierarchy)
                {
                    vfx.nosEffect.SetActive(true);
                    var particle = vfx.nosEffect.GetComponentInChildren<ParticleSystem>();
                    if (particle != null)
                        particle.Play();
                }
            }

        }
        // Runs on every frame NOS is off, so the effects also stop after drifting or
        // CalculatePropulsion clears onNOS.
        if (!onNOS)
        {
            vfx.nosStart.Stop();
            vfx.nosLoop.Stop();
            var particle = vfx.nosEffect.GetComponentInChildren<ParticleSystem>();
            if (particle != null)
                particle.Stop();

            vfx.nosEffect.SetActive(false);
        }
    }

    public void CalculatePropulsion()
    {
        float sidewayspeed = Vector3.Dot(rigidBody.velocity, transform.right);
        Vector3 sidewaysForce = Vector3.zero;
        if (sidewayspeed != 0)
        { // add sideway friction
            // Each physics step removes 1/driftMultiplier of the sideways velocity. That is 20
            // percent normally with 5, and about 3 percent while drifting with 30, which lets the
            // car slide.
            sidewaysForce = -transform.right * (sidewayspeed / Time.fixedDeltaTime / (driftMultiplier));
        }
        rigidBody.AddForce(sidewaysForce, ForceMode.Acceleration);

        float localDriveForce = driveForce;
        if (onNOS)
        {
            // NOS adds 3 to the drive force and drains 0.5 per second. It switches off below 0.2,
            // but still boosts for that step.
            if (nosAmount < 0.2f)
            {
                onNOS = false;
            }
            localDriveForce += 3;
            if (nosAmount > 0.01f)
            {
                nosAmount -= 0.5f * Time.deltaTime;
            }
        }


        // These factors apply per physics step. At 50 steps a second, coasting keeps about 0.99^50
        // ≈ 0.61 of velocity per second and braking keeps about 0.95^50 ≈ 0.08. Coasting decay
        // also applies in the air.
        if (playerInput.thruster <= 0)
        {
            rigidBody.velocity *= slowVelFactor;
        }

        if (!isOnGround)
        {
            rigidBody.velocity = rigidBody.velocity;
            return;
        }

        if (playerInput.braking)
        {
            rigidBody.velocity *= brakeVelFactor;
            
        }

        // The drag term is capped at terminalVelocity, so with NOS (20 - 17 = 3) the car keeps
        // accelerating past it.
        float velDifference = (localDriveForce * playerInput.thruster) - drag * Mathf.Clamp(speed, 0, terminalVelocity);

        rigidBody.AddForce(transform.forward * velDifference, ForceMode.Acceleration); // add forward forces
    }
    void OnCollisionStay(Collision other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            // Each physics frame of wall contact pushes the car sideways toward the steering side.
            // With no steering, Mathf.Sign(0) is 1, so the push goes right.
            rigidBody.AddForce(transform.right * 2 * Mathf.Sign(playerInput.rudder), ForceMode.VelocityChange);
        }
    }

    void CarShake()
    {
        float speedPercentage = speed / terminalVelocity;

        Vector3 tempPos = Random.insideUnitSphere * (speedPercentage * shakeAmount);
        tempPos.z = 0;

        Vector3 targetPos = Vector3.Lerp(shipBody.transform.localPosition, tempPos, Time.fixedDeltaTime);
        shipBody.transform.localPosition = (origionalShipBodyPos + targetPos);

    }

    void HandleShifts()
    {

        if (drag != (driveForce / terminalVelocity))
        {
            // After an upshift drag is 1, which briefly slows the car (17 - 1 * 40 = -23 at the
            // first shift). Drag then returns at 5 per second, taking about 0.17 s to get back to
            // 0.17.
            drag = Mathf.MoveTowards(drag, (driveForce / terminalVelocity), 5 * Time.deltaTime);
        }

        if (gear >= maxSpeedsPerGear.Length - 1)
        {
            return;

        }
        if (speed >= maxSpeedsPerGear[gear])
        {
            gear++;
            drag = 1;
        }


    }

    void HandleDrifting()
    {
        float drift = Vector3.Dot(rigidBody.velocity, transform.right);
        if (drifting)
        {
            // driftAmount grows 20 per second of drifting and is the multiplier VehicleVFX
            // displays.
            driftAmount += Time.deltaTime * 20;
            onNOS = false;
            driftMultiplier = 30;
            if (nosAmount < maxNos)
            {
                nosAmount += Time.deltaTime * 0.1f;
            }

            // A drift ends once sideways speed stays under 10 for more than 0.3 s in a row. Any
            // frame above 10 resets the timer.
            if (Mathf.Abs(drift) < 10)
            {
                driftEndTimer += Time.deltaTime;
            }
            else
            {
                driftEndTimer = 0;
            }

            if (driftEndTimer > 0.3f)
            {
                drifting = false;
            }
        }
        else
        {
            driftMultiplier = 5;
            driftEndTimer = 0;
            // A drift starts when sideways speed is above 10 or whenever the car is braking.
            drifting = Mathf.Abs(drift) > 10 || playerInput.braking;
            driftAmount = 0;

        }

    }

    public void IncreamentNos()
    {
        float amount = 0.5f;
        nosAmount += amount;
        nosAmount = Mathf.Clamp(nosAmount, 0, maxNos);
        if (vfx.nosPickEffect != null)
        {
            vfx.nosPickEffect.Play();
        }

    }

    /// <summary>
    /// Uses total velocity, including the vertical and sideways parts, so the result can exceed 1.
    /// </summary>
    public float GetSpeedPercentage()
    {

        return (rigidBody.velocity.magnitude / terminalVelocity);
    }
}
