/*
 * Links the chassis and the engine sound: each frame motor RPM is derived from the driven wheels'
 * average RPM, the gear's ratio and the final drive, then fed to EngineAudio as a 0..1 mix, and
 * each physics step turns that RPM into drive torque for the chassis.
 */
using UnityEngine;

[RequireComponent(typeof(VehicleChassis))]
[RequireComponent(typeof(EngineAudio))]
public class VehicleEngine : MonoBehaviour {
   
    public AnimationCurve torqueCurve;
    public AnimationCurve gearRatios;

    public int numberOfGears = 5;
    public int gearIndex;
    public float accelerator;

    public float finalDriveRatio = 3.5f;
    public float minRPM = 1000;
    public float maxRPM = 6000;
    public float motorRPM;

    VehicleChassis chassis;
    EngineAudio engineAudio;

    void Start() {
        chassis = GetComponent(typeof(VehicleChassis)) as VehicleChassis;
        engineAudio = GetComponent(typeof(EngineAudio)) as EngineAudio;
    }

    void Update() {
        float wheelRpm = chassis.wheelRPM;

        if (wheelRpm < 0) {
            wheelRpm = 0;
        }

        // With 200 wheel RPM, a gear ratio of 2 and final drive 3.5, this gives 1000 + 1400 =
        // 2400.
        motorRPM = minRPM + (wheelRpm * finalDriveRatio * gearRatios.Evaluate(gearIndex));
        engineAudio.mix = Mathf.InverseLerp(minRPM, maxRPM, motorRPM);
    }

    void FixedUpdate() {
        float torque = torqueCurve.Evaluate(motorRPM) * gearRatios.Evaluate(gearIndex) * finalDriveRatio;

        chassis.motorTorque = torque * accelerator;
        // Only negative torque is limited, to -3000.
        if (chassis.motorTorque < -3000) chassis.motorTorque = -3000f;
    }
}
