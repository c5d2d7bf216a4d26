/*
 * Each call to GetInputsFromHardware reads the current hardware signals through BabelInput and
 * writes them into the named buttons and axes of the shared rewiredController. Most signals pass
 * straight through, but a few are renamed, inverted or combined. The fork axes merge two sources
 * each, and the method ends by calling ScaleWheelValue and then SetSecuencialGears.
 */
using UnityEngine;

public class LiftSimBabelControllerForRewired : AbstractBabelControllerForRewiredBase {
   
    public override void GetInputsFromHardware()
    {
        rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
        rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));

        rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
        rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
        rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
        rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));
        
        rewiredController.SetButtonValue("Claxon", BabelInput.GetButtonValue(BabelSignal.Claxon));
        rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights));
        rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights));
        // The Rewired "FullBeamLights" button is driven by the LiftLights signal, not by a signal
        // of the same name.
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.LiftLights));

        rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));

        // The signal is inverted, so TurtleMode is pressed while the hardware signal reads false.
        bool turtleMode = !BabelInput.GetButtonValue(BabelSignal.TurtleMode);
        float throttle = BabelInput.GetAxisValue(BabelSignal.Throttle);

        rewiredController.SetButtonValue("TurtleMode", turtleMode);
        rewiredController.SetAxisValue("Throttle", throttle);


        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));


        // Escape has no signal of its own and is pressed only while DPadUp and DPadDown are both
        // held.
        rewiredController.SetButtonValue("Escape", (BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown)));

        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        // Key2 and Clutch take the Ignition and LowGas signals.
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Ignition));
        rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.LowGas));

        rewiredController.SetButtonValue("WaBrake", BabelInput.GetButtonValue(BabelSignal.WaBrake));
        rewiredController.SetButtonValue("RotaryLights", BabelInput.GetButtonValue(BabelSignal.RotaryLights));

        rewiredController.SetButtonValue("AccesorieControl1", BabelInput.GetButtonValue(BabelSignal.AccesorieControl1));

        SetForkInputs();

        ScaleWheelValue();
        SetSecuencialGears();


    }

    /// <summary>
    /// Each of the four fork axes has two sources, a fork signal and a retractable-fork signal, and
    /// GetMax passes on whichever moves further after scaling.
    /// </summary>
    private void SetForkInputs()
    {
        float alift = 0f;
        float dlift = 0f;

        alift = BabelInput.GetAxisValue(BabelSignal.ForkLift);
        dlift = BabelInput.GetAxisValue(BabelSignal.RetractableForkLift);
        rewiredController.SetAxisValue("Lift", GetMax(alift, dlift));

        alift = BabelInput.GetAxisValue(BabelSignal.ForkTilt);
        dlift = BabelInput.GetAxisValue(BabelSignal.RetractableForkTilt);
        rewiredController.SetAxisValue("Tilt", GetMax(alift, dlift));

        alift = BabelInput.GetAxisValue(BabelSignal.ForkSideShift);
        dlift = BabelInput.GetAxisValue(BabelSignal.RetractableForkSideShift);
        rewiredController.SetAxisValue("SideShift", GetMax(alift, dlift));

        // ForwardShift's first source is the AccesorieControl1 axis, the same signal already sent
        // out above as a button.
        alift = BabelInput.GetAxisValue(BabelSignal.AccesorieControl1);
        dlift = BabelInput.GetAxisValue(BabelSignal.RetractableForkForwardShift);
        rewiredController.SetAxisValue("ForwardShift", GetMax(alift, dlift));
    }

    /// <summary>
    /// Both values go through ScaleVal before they are compared, so the comparison uses scaled
    /// magnitudes. For example, a = 0.2 and d = -0.6 returns -0.6. On a tie, d wins.
    /// </summary>
    private float GetMax(float alift, float dlift)
    {
        float a = ScaleVal(alift);
        float d = ScaleVal(dlift);

        return (Mathf.Abs(a) > Mathf.Abs(d)) ? a : d;
    }

    /// <summary>
    /// Gear_D maps to AutomaticModeUp and Gear_R to AutomaticModeDown. GearN is set only when
    /// neither is pressed. If both are pressed, both mode buttons are set and GearN stays off.
    /// </summary>
    protected override void SetSecuencialGears()
    {
        bool drive = BabelInput.GetButtonValue(BabelSignal.Gear_D);
        bool reverse = BabelInput.GetButtonValue(BabelSignal.Gear_R);

        rewiredController.SetButtonValue("AutomaticModeUp", drive);
        rewiredController.SetButtonValue("AutomaticModeDown", reverse);

        rewiredController.SetButtonValue("GearN", !drive && !reverse);
    }

    /// <summary>
    /// Returns a fixed name and writes a log line on every call.
    /// </summary>
    public override string GetControllerName()
    {
        Debug.Log("Getting BabelLift controller name");
        return "BabelLift";
    }

    private float ScaleVal(float val)
    {
        return MathUtils.Scale(val, 0f, 1f, -1f, 1f);
    }

}
