/*
 * Simulates a four-wheeled car on a Rigidbody: Start builds a WheelCollider per wheel transform,
 * and each Update splits motorTorque over the driven wheels by drive and differential type,
 * applies torque, brake and steering, moves and spins the wheel visuals, averages driven-wheel RPM
 * into wheelRPM, then checks for a crash. A hard enough deceleration calls GameOver once, which
 * stops control, brakes, knocks off up to four wheels and later shows the failed-level controls.
 * VehicleEngine writes motorTorque and reads wheelRPM; VehicleControl writes brake and Lean.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class VehicleChassis : MonoBehaviour {
    public enum DriveType {FWD, RWD, AWD}
    public enum DiffType {Slip, LimitedSlip, Locked}
	
    /// <summary>
    /// Four wheel visuals, 0 and 1 being the steered front pair and 2 and 3 the rear; even indices
    /// get their collider offset toward negative local x.
    /// </summary>
    public Transform[] wheelTransforms;

    public DriveType driveType = DriveType.RWD;
    public DiffType diffType = DiffType.Slip;

    /// <summary>
    /// Share of torque sent to the front pair in AWD; at 0.5, 1000 torque gives each pair 500,
    /// which the differential then splits again.
    /// </summary>
    public float frontBalanceForAWD = 0.5f;

    public float motorTorque;
    /// <summary>
    /// Rebuilt each Update as the mean collider RPM of the driven wheels.
    /// </summary>
    public float wheelRPM;

    public float frontSuspensionDistance = 0.5f;
    public float frontSpring = 1900;
    public float frontDamper = 100;
    public float frontWheelMass = 10f;
    public float frontWheelRadius = 0.3f;
    public float frontWheelWidth = 0.3f;

    public float rearSuspensionDistance = 0.5f;
    public float rearSpring = 1900;
    public float rearDamper = 100;
    public float rearWheelMass = 10f;
    public float rearWheelRadius = 0.3f;
    public float rearWheelWidth = 0.3f;

    public float steerAngle;

    /// <summary>
    /// Scales maxBrakePower on all four wheels; 1 gives 2000 brake torque with the default.
    /// </summary>
    public float brake;
    public float maxBrakePower = 2000f;
    public Vector3 cog = Vector3.zero;
    /// <summary>
    /// Body speed times 3.6 (divided by 1000, times 3600); a speed of 10 gives 36.
    /// </summary>
    public float wheelSpeed;

    WheelCollider[] wheelColliders;
    float[] wheelSpeeds;

    float[] forwardSlip;
    float[] sidewaysSlip;

    float[] wheelTorque;

    private bool EmitDust = true;
    private ParticleEmitter Dust;
    public GameObject DustPrefab;

    public AudioSource DirtRoadTireSound;
    public AudioSource WindSound;

    /// <summary>
    /// Time.time of the last frame that rolled a dust puff; CheckForCrash adds grounded-wheel
    /// credit only once this passes 0.5.
    /// </summary>
    private float LastWheelTouch = 0f;
    public static bool RestrictToX = true;

    private float acceleration;
    private int AmmountOfWheelsTouching = 0;
    /// <summary>
    /// Torque about the left axis, applied only while no wheel is grounded; any grounded wheel sets
    /// it to 0 for that frame.
    /// </summary>
    public float Lean = 0f;

    private float PreviousSpeed;
    private bool GameIsOver;

    public void Start() {
        wheelColliders = new WheelCollider[4];

        wheelSpeeds = new float[4];

        forwardSlip = new float[4];
        sidewaysSlip= new float[4];

        wheelTorque= new float[4];

        for (int i = 0; i < 4; ++i) {
            GameObject g = new GameObject("Wheel Collider " + i);
            Vector3 sideOffset;

            if (i == 0 || i == 1) {
                // Colliders are pushed sideways by the wheel width in car space: with width 0.3,
                // wheel 0 sits 0.3 toward -x from its visual.
                sideOffset = new Vector3((i%2 == 0) ? -frontWheelWidth:frontWheelWidth, 0, 0);
            } else {
                sideOffset = new Vector3((i%2 == 0) ? -rearWheelWidth:rearWheelWidth, 0, 0);
            }

            g.transform.position = wheelTransforms[i].position + transform.TransformDirection(sideOffset);
            g.transform.rotation = wheelTransforms[i].rotation;

            // Update reads this collider's local position to place the visual wheel, so it must
            // stay parented to the body.
            g.transform.parent = transform;

            WheelCollider wc = wheelColliders[i] = g.AddComponent<WheelCollider>();
            SphereCollider sc = g.AddComponent<SphereCollider>();
            sc.radius = 0.1f;
            JointSpring spring = new JointSpring();

            if (i == 0 || i == 1) {
                wc.suspensionDistance = frontSuspensionDistance;
                spring.spring = frontSpring;
                spring.damper = frontDamper;
                wc.mass = frontWheelMass;
                wc.radius = frontWheelRadius;
            } else {
                wc.suspensionDistance = rearSuspensionDistance;
                spring.spring = rearSpring;
                spring.damper = rearDamper;
                wc.mass = rearWheelMass;
                wc.radius = rearWheelRadius;
            }

            wc.suspensionSpring = spring;
        }

        rigidbody.centerOfMass = cog;
        
        // Outside the Menu level the dust road sound is started and kept for Update; in Menu, dust
        // is switched off instead.
        if (Application.loadedLevelName != "Menu")
        {
            dustroadsound = GameEngine.PlaySound("dustroadsound", false, true, 1f, 0f, true, true, true,false);
        }
        else
        {
            EmitDust = false;
        }
    }

    void CheckForCrash()
    {
        // Change in speed over one fixed step, scaled down by 15; falling from 20 to 12 with a
        // 0.02 step gives -8 / 0.02 / 15, about -26.7.
        acceleration = (rigidbody.velocity.magnitude - PreviousSpeed) / Time.fixedDeltaTime / 15f;
        PreviousSpeed = rigidbody.velocity.magnitude; // Store the current speed for next update


        bool success = false;
        float Ammountneeded;
        float difference = 0;
        // Wheels counted as grounded in the preceding Update raise the result by 10 each, so with
        // two down that -26.7 becomes -6.7 and no crash, while airborne it stays below -20 and
        // triggers GameOver.
        if (LastWheelTouch > 0.5f) difference = 10 * AmmountOfWheelsTouching;
        Ammountneeded = acceleration + difference;

        if (Ammountneeded < -20) success = true;

        // GameIsOver lets GameOver run only once.
        if (success && !GameIsOver) GameOver();
    }
    /// <summary>
    /// Reapplies the current suspension, mass and radius fields to the colliders built in Start, so
    /// Start must run first; collider positions and widths are not changed.
    /// </summary>
    public void UpdateConfiguration() {
        for (int i = 0; i  < 4; ++i) {
            WheelCollider wc = wheelColliders[i];
            JointSpring spring = wc.suspensionSpring;

            if (i == 0 || i == 1) {
                wc.suspensionDistance = frontSuspensionDistance;
                spring.spring = frontSpring;
                spring.damper = frontDamper;
                wc.mass = frontWheelMass;
                wc.radius = frontWheelRadius;
            } else {
                wc.suspensionDistance = rearSuspensionDistance;
                spring.spring = rearSpring;
                spring.damper = rearDamper;
                wc.mass = rearWheelMass;
                wc.radius = rearWheelRadius;
            }

            wc.suspensionSpring = spring;
        }
    }

    public void SetForwardFriction(int wheel, float stiffness) {
        // WheelFrictionCurve is a struct, so the curve is copied, edited and assigned back; wheel
        // is an index from 0 to 3.
        WheelFrictionCurve wfc = wheelColliders[wheel].forwardFriction;
        wfc.stiffness = stiffness;
        wheelColliders[wheel].forwardFriction = wfc;
    }

    public void SetSidewaysFriction(int wheel, float stiffness) {
        WheelFrictionCurve wfc = wheelColliders[wheel].sidewaysFriction;
        wfc.stiffness = stiffness;
        wheelColliders[wheel].sidewaysFriction = wfc;
    }

    //ShowLevelControls - Called through a Coroutine when player crashed. Shows the level menu buttons
    IEnumerator ShowLevelControls()
    {
        // Polls every 0.5 seconds until the car has nearly stopped, then waits 2 more seconds and
        // shows the Failed controls unless the level was completed.
        while (rigidbody.velocity.magnitude > 1f)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(2f);
        if (!EndCollider.LevelCompleted)
            GameObject.Find("HUD").GetComponent<Hud>().ShowLevelControls("Failed");
    }
    private void GameOver()
    {
        GameIsOver = true;
        GameEngine.PlaySoundPitch("crashcollision", Vehicles.CurrentVehicleGO.rigidbody.velocity.magnitude / 10f);
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
        Vehicles.CurrentVehicleEngine.motorRPM = 0;

        // One wheel breaks per 10 of deceleration beyond 10, truncated and capped at 4: -27 gives
        // 1, -55 gives 4.
        int AmmountOfWheelsToBreak = (int)((Mathf.Abs(acceleration) - 10) / 10);
        if (AmmountOfWheelsToBreak > 4) AmmountOfWheelsToBreak = 4;
        brake = 1;
        VehicleControl g = gameObject.GetComponent<VehicleControl>(); //disable movment control
        g.enabled = false;
        // Wheels break from index 0 upward; nulling the slot makes Update stop positioning that
        // wheel, which then gets a convex MeshCollider on its first child, a 10-mass Rigidbody
        // with an upward push, and is detached from the car.
        for (int i = 0; i <= AmmountOfWheelsToBreak-1; i++)
        {
            Transform child = wheelTransforms[i];
            GameObject w = child.gameObject;
            wheelTransforms[i] = null;
            //add collider and rigidbody
            MeshCollider mw = w.transform.GetChild(0).gameObject.AddComponent("MeshCollider") as MeshCollider;
            mw.convex = true;
            Rigidbody rw = w.AddComponent("Rigidbody") as Rigidbody;
            rw.constraints = RigidbodyConstraints.FreezePositionX;
            rw.mass = 10f;
            rw.AddForce(Vector3.up * PreviousSpeed);
            // Release the wheels
            w.transform.parent = null;
        }

        StartCoroutine(ShowLevelControls());
    }
    private AudioSource dustroadsound;
    void Update() {
        //change pitch
        if (WindSound) WindSound.pitch = rigidbody.velocity.magnitude / 20f;
        // Torque is split before the wheel loop so each collider receives this frame's
        // wheelTorque; wheelRPM is summed afresh inside the loop.
        wheelRPM = 0;
        SplitTorqueToDriveWheels(motorTorque);

        AmmountOfWheelsTouching = 0;
        for (int i = 0; i < 4; ++i) {
            WheelHit wh;

            Transform wheelTransform = wheelTransforms[i];
            WheelCollider wc  = wheelColliders[i];

            // Unless a ground hit replaces it, the visual hangs at full suspension travel.
            float offset = (i < 2) ? frontSuspensionDistance : rearSuspensionDistance;

            // Rear wheels are raised by the difference between the front and rear radius.
            // Start shifted the collider sideways by the full wheel width; take it back off.
            float wheelWidth = (i < 2) ? frontWheelWidth : rearWheelWidth;
            Vector3 localCentre = new Vector3((i%2 == 0) ? -wheelWidth : wheelWidth, (i<2)? 0 : frontWheelRadius - rearWheelRadius, 0);
            Vector3 newLocalPosition = wc.transform.localPosition - localCentre;

            if (wc.GetGroundHit(out wh)) {
                AmmountOfWheelsTouching += 1;
                Lean = 0;
                // The dust chance per grounded wheel each frame is about wheelSpeed/100: at 50 the
                // roll is over 0 to 2, so about half the time.
                if (wheelSpeed > 5 && Random.Range(0f, 100/wheelSpeed) < 1f)
                {
                    LastWheelTouch = Time.time;
                    //Emit Wheelsmoke
                    if (EmitDust)
                    {
                        if (!Dust)
                        {
                            GameObject Dusttemp = Instantiate(DustPrefab, transform.position, Quaternion.identity) as GameObject;
                            Dusttemp.transform.parent = transform;
                            Dust = Dusttemp.GetComponent<ParticleEmitter>();
                        }

                        if (Dust && wh.collider.gameObject.name.Contains("RoadDirt"))
                        {
                            Dust.Emit(1);

                            dustroadsound.volume = 1f;
                            //Change Pitch
                            float Pitch = 0.5f + (rigidbody.velocity.magnitude / 20 / 4);
                            // Pitch is 0.5 + speed/80, so speeds under 4 fall below 0.55 and the
                            // pitch is set to 0.
                            if (Pitch < 0.55f) Pitch = 0f;
                            dustroadsound.pitch = Pitch;
                        }
                        else
                        {
                            dustroadsound.volume = 0f;
                        }
                    }

                }

                // When grounded, the visual drops by the hit depth along the car's up axis less
                // the front radius.
                offset = Vector3.Dot((wc.transform.position - wh.point), transform.up) - frontWheelRadius; 

                forwardSlip[i] = wh.forwardSlip;
                sidewaysSlip[i] = wh.sidewaysSlip;
            } 

            newLocalPosition.y -= offset;

            if (wheelTransform) {
                wheelTransform.localPosition = newLocalPosition;
            }

            float wheelRPS = wc.rpm / 60f;
            float deltaAngle = wheelRPS * 360f;
            
            // Spin angle in degrees, wrapped to 0..360; 60 RPM turns it 360 degrees a second.
            wheelSpeeds[i] = Mathf.Repeat(wheelSpeeds[i] + deltaAngle * Time.deltaTime, 360f);

            wc.motorTorque = wheelTorque[i];
            wc.brakeTorque = brake * maxBrakePower;

            if (wheelTransform) {
                if (i == 0 || i == 1) {
                    wheelTransform.localRotation = Quaternion.Euler(wheelSpeeds[i], steerAngle, 0);
                    wc.steerAngle = steerAngle;

                    // Each driven wheel adds its share, so AWD averages four wheels and FWD or RWD
                    // average their pair; a wheel whose transform is gone adds nothing.
                    if (driveType == DriveType.AWD) {
                        wheelRPM += wc.rpm / 4;
                    }

                    if (driveType == DriveType.FWD) {
                        wheelRPM += wc.rpm / 2;
                    }
                } else {
                    if (driveType == DriveType.AWD) {
                        wheelRPM += wc.rpm / 4;
                    }

                    if (driveType == DriveType.RWD) {
                        wheelRPM += wc.rpm / 2;
                    }

                    wheelTransform.localRotation = Quaternion.Euler(wheelSpeeds[i], 0, 0);
                }
            }
        }

        // Lean torque is added once a frame, when no wheel touches the ground.
        if (AmmountOfWheelsTouching == 0) {
            rigidbody.AddTorque(Vector3.left * Lean); //lean
        }

        wheelSpeed = ((rigidbody.velocity.magnitude / 1000) * 60) * 60;

        CheckForCrash();
    }

    /// <summary>
    /// Equal halves: 800 torque gives each wheel 400.
    /// </summary>
    private void LockDiff(int a, int b, float torque) {
        wheelTorque[a] = torque/2;
        wheelTorque[b] = torque/2;
    }

    /// <summary>
    /// Gives each wheel torque in proportion to the other wheel's RPM, so the slower one gets more:
    /// at 100 and 300 RPM, 1000 torque becomes 750 on a and 250 on b.
    /// </summary>
    private void SlipDiff(int a, int b, float torque) {
        float speedA = wheelColliders[a].rpm;
        float speedB = wheelColliders[b].rpm;
        float totalSpeed = speedA + speedB;

        if (Mathf.Approximately(speedA, speedB)) {
            LockDiff(a, b, torque);
        } else {
            wheelTorque[b] = torque * (speedA / totalSpeed);
            wheelTorque[a] = torque * (speedB / totalSpeed);
        }
    }

    /// <summary>
    /// Gives each wheel torque in proportion to its own RPM, so the faster one gets more: at 100
    /// and 300 RPM, 1000 torque becomes 250 on a and 750 on b.
    /// </summary>
    private void LimitSlipDiff(int a, int b, float torque) {
        float speedA = wheelColliders[a].rpm;
        float speedB = wheelColliders[b].rpm;
        float totalSpeed = speedA + speedB;

        if (Mathf.Approximately(speedA, speedB)) {
            LockDiff(a, b, torque);
        } else {
            wheelTorque[a] = torque * (speedA / totalSpeed);
            wheelTorque[b] = torque * (speedB / totalSpeed);
        }
    }

    /// <summary>
    /// Only the driven pairs' entries are written; the other pair keeps its earlier values, which
    /// stay zero unless the drive type changes at runtime.
    /// </summary>
    private void SplitTorqueToDriveWheels(float torque) {
        switch (driveType) {
            case DriveType.AWD:
                if (diffType == DiffType.Locked) {
                    LockDiff(0, 1, torque * frontBalanceForAWD);
                    LockDiff(2, 3, torque * (1f - frontBalanceForAWD));
                }else if(diffType == DiffType.Slip){
                    SlipDiff(0, 1, torque * frontBalanceForAWD);
                    SlipDiff(2, 3, torque * (1f - frontBalanceForAWD));
                }else {
                    LimitSlipDiff(0, 1, torque * frontBalanceForAWD);
                    LimitSlipDiff(2, 3, torque * (1f - frontBalanceForAWD));
                }
                break;

            case DriveType.FWD:
                if (diffType == DiffType.Locked) {
                    LockDiff(0, 1, torque);
                }else if(diffType == DiffType.Slip){
                    SlipDiff(0, 1, torque);
                }else {
                    LimitSlipDiff(0, 1, torque);
                }

                break;

            case DriveType.RWD:
                if (diffType == DiffType.Locked) {
                    LockDiff(2, 3, torque);
                }else if(diffType == DiffType.Slip){
                    SlipDiff(2, 3, torque);
                }else {
                    LimitSlipDiff(2, 3, torque);
                }

                break;
        }
    }
    void OnCollisionEnter(Collision collision)
    {

    }
}
