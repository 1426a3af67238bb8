/*
 * Turns on-screen button input into throttle, brake, reverse and lean for the vehicle each frame.
 * Go and Stop are acted on only when a button's control state changes, then read through
 * Buttonstates: Go gives full throttle and clears the brake, while Stop brakes a moving car or
 * reverses a nearly stopped one.
 */
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
    //button addition

    UIButton GoButton;
    UIButton StopButton;
    UIButton LeanLeftButton;
    UIButton LeanRightButton;

    VehicleChassis chassis;
    VehicleEngine engine;
    bool Moving;
    UIButton.CONTROL_STATE PreviousStopButtonControlState;
    UIButton.CONTROL_STATE PreviousGoButtonControlState;
    public float steeringRange = 15f;

    public AnimationCurve speedDampening;
    public static bool ReverseGear = false;

    void Start()
    {
        GoButton = GameObject.Find("GoButton").GetComponent<UIButton>();
        StopButton = GameObject.Find("StopButton").GetComponent<UIButton>();
        LeanLeftButton = GameObject.Find("leanleftButton").GetComponent<UIButton>();
        LeanRightButton = GameObject.Find("leanrightButton").GetComponent<UIButton>();

        chassis = GetComponent(typeof(VehicleChassis)) as VehicleChassis;
        engine = GetComponent(typeof(VehicleEngine)) as VehicleEngine;
    }

    void Update()
    {
        if (GoButton.controlState  != PreviousGoButtonControlState )
        {
            PreviousGoButtonControlState = GoButton.controlState;

            if (Buttonstates.GoButtonDown)
            {
                engine.accelerator = 1;
                chassis.brake = 0;
                Hud.HideHint();
                ReverseGear = false;
            }
            else
            {
                engine.accelerator = 0;
            }
        }

        if (StopButton.controlState != PreviousStopButtonControlState)
        {

            PreviousStopButtonControlState = StopButton.controlState;
            if (Buttonstates.StopButtonDown)
            {
                Hud.HideHint();
                engine.accelerator = 0;
                // Above 1.5 speed, Stop means brake; at or below it, Stop selects reverse by
                // releasing the brake, setting ReverseGear and an accelerator of -1.
                if (rigidbody.velocity.magnitude > 1.5f)
                {
                    Moving = true;
                }
                else
                {
                    Moving = false;
                }

                if (Moving)
                {
                    chassis.brake = 1;
                    ReverseGear = false;
                }
                else
                {
                    chassis.brake = 0f;
                    ReverseGear = true;
                    engine.accelerator = -1;
                }
            }
            else
            {
                // Releasing Stop clears the brake; a -1 accelerator from reverse stays until Go's
                // state next changes.
                chassis.brake = 0;
            }
        }
        bool leanRightPressed = true;
        bool leanLeftPressed = true;
        // With both lean buttons down, left wins because it is checked last; with neither, Lean
        // returns to 0.
        if (Buttonstates.LeanRightButtonDown)
        {

            chassis.Lean = -Vehicles.CurrentVehicle.LeanValue;
        }
        else
        {
            leanRightPressed = false;
        }

        if (Buttonstates.LeanLeftButtonDown)
        {

            chassis.Lean = Vehicles.CurrentVehicle.LeanValue;
        }
        else
        {
            leanLeftPressed = false;

        }
        if (leanLeftPressed == false && leanRightPressed == false) chassis.Lean = 0;

        // Coming last, this overrides any throttle or brake set above in the same frame.
        if (Hud.LevelControlStatus == "Showing")
        {
            engine.accelerator = 0;
            chassis.brake = 1;
        }

    }
}
