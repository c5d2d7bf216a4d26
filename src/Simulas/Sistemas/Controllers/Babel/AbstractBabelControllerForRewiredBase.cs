/*
 * Copies Babel hardware signals into the Rewired custom controller tagged "Babel". Initialize
 * opens the device only after the base class has located the controller and subscribed to Rewired
 * updates. Dispose unsubscribes before closing the device, so no update pass reads a closed
 * device. Each update pass copies the shared blinker, D-pad, horn, light and pedal signals.
 * Subclasses override GetInputsFromHardware, call this base pass and pick from the protected
 * helpers; they can silence the virtual helpers with empty overrides.
 */
using UnityEngine;

public class AbstractBabelControllerForRewiredBase : CustomControllerForRewired
{
    public override void Initialize()
    {
        base.Initialize();
        BabelInput.InitBabel();
    }

    public override void Dispose()
    {
        base.Dispose();
        BabelInput.CloseBabel();
    }

    /// <summary>
    /// Escape is pressed only while DPadUp and DPadDown both read above 0.5 in the same pass.
    /// </summary>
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
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.FullBeamLights));

        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.Clutch));

        // Es químicamente imposible pulsar arriba y abajo al mismo tiempo, sin embargo coincide que los resultados actuales me valen
        rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
    }

    public override string GetControllerName()
    {
        return "Babel";
    }

    /// <summary>
    /// Shorthand for copying one Babel signal to a Rewired button by element name, using
    /// BabelInput's 0.5 threshold.
    /// </summary>
    protected void SetButton(string rewiredName, BabelSignal signal)
    {
        rewiredController.SetButtonValue(rewiredName, BabelInput.GetButtonValue(signal));
    }

    /// <summary>
    /// Example: with GearUp pressed and GearEnable released, AutomaticModeUp is false, while
    /// AutomaticModeDown stays true unless GearDown is also pressed.
    /// </summary>
    protected virtual void SetAutomaticMode()
    {
        // Comprobamos que ninguna de las opciones del cambio automatico esté presionada, de esta forma nos ahorramos getters no necesarios en
        // clases hijas.
        rewiredController.SetButtonValue("AutomaticModeUp", !(BabelInput.GetButtonValue(BabelSignal.GearEnable) || BabelInput.GetButtonValue(BabelSignal.GearUp)));
        rewiredController.SetButtonValue("AutomaticModeDown", !(BabelInput.GetButtonValue(BabelSignal.GearEnable) || BabelInput.GetButtonValue(BabelSignal.GearDown)));
    }

    /// <summary>
    /// Passes the raw wheel reading through MathUtils.Scale with source range 0..1 and target range
    /// -1..1 before writing the Wheel axis.
    /// </summary>
    protected virtual void ScaleWheelValue()
    {
        float wheelValue = BabelInput.GetAxisValue(BabelSignal.Wheel);
        wheelValue = MathUtils.Scale(wheelValue, 0f, 1f, -1f, 1f);
        rewiredController.SetAxisValue("Wheel", wheelValue);
    }

    /// <summary>
    /// Every button here is inverted: a Rewired button is set while its Babel signal reads 0.5 or
    /// below. For example, GearNeutral at 0 sets SecuencialGearN.
    /// </summary>
    protected virtual void SetSecuencialGears()
    {
        rewiredController.SetButtonValue("GearEnabled", !BabelInput.GetButtonValue(BabelSignal.GearEnable));

        rewiredController.SetButtonValue("FullGearUp", !BabelInput.GetButtonValue(BabelSignal.GearUp));
        rewiredController.SetButtonValue("FullGearDown", !BabelInput.GetButtonValue(BabelSignal.GearDown));
        rewiredController.SetButtonValue("MidGearUp", !BabelInput.GetButtonValue(BabelSignal.GearSW_Hi));
        rewiredController.SetButtonValue("MidGearDown", !BabelInput.GetButtonValue(BabelSignal.GearSW_Lo));
        rewiredController.SetButtonValue("SecuencialGearN", !BabelInput.GetButtonValue(BabelSignal.GearNeutral));
    }

    /// <summary>
    /// Turns the gear selector axis into one-hot gear buttons. The splitter follows GEARSW_M, and
    /// exactly one of SplitterUp or SplitterDown is set on each call.
    /// </summary>
    protected virtual void RemapGearAxisToButtons()
    {
        // Rounding snaps the reading to a gear index: 2.4 becomes 2, and only Gear2 is set. Any
        // value outside -2..8 leaves every gear button released.
        int gearAxisRawValue = Mathf.RoundToInt(BabelInput.GetAxisValue(BabelSignal.Gear));

        bool splitUp = BabelInput.GetButtonValue(BabelSignal.GEARSW_M);
        bool range = BabelInput.GetButtonValue(BabelSignal.GAMASW);

        rewiredController.SetButtonValue("SplitterUp", splitUp);
        rewiredController.SetButtonValue("SplitterDown", !splitUp);

        rewiredController.SetButtonValue("GearR1", gearAxisRawValue == -1);
        rewiredController.SetButtonValue("GearN", gearAxisRawValue == 0);

        rewiredController.SetButtonValue("Gear1", gearAxisRawValue == 1);
        rewiredController.SetButtonValue("Gear2", gearAxisRawValue == 2);
        rewiredController.SetButtonValue("Gear3", gearAxisRawValue == 3);
        rewiredController.SetButtonValue("Gear4", gearAxisRawValue == 4);
        rewiredController.SetButtonValue("Gear5", gearAxisRawValue == 5);
        rewiredController.SetButtonValue("Gear6", gearAxisRawValue == 6);
        rewiredController.SetButtonValue("Gear7", gearAxisRawValue == 7);
        rewiredController.SetButtonValue("Gear8", gearAxisRawValue == 8);

        // Position -2 is shared by Gear9 and Gear10, and GAMASW picks between them: released gives
        // Gear9, pressed gives Gear10.
        rewiredController.SetButtonValue("Gear9", (gearAxisRawValue == -2) && !range);
        rewiredController.SetButtonValue("Gear10", (gearAxisRawValue == -2) && range);
    }

    /// <summary>
    /// The positive button wins when both are pressed, so the result is 1, -1 or 0 and never a
    /// blend.
    /// </summary>
    protected float TransformTwoButtonsToOneAxis(BabelSignal buttonToNegativeRange, BabelSignal buttonToPositiveRange)
    {
        if (BabelInput.GetButtonValue(buttonToPositiveRange))
            return 1;
        else if (BabelInput.GetButtonValue(buttonToNegativeRange))
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Writes the raw Babel reading unscaled, through the private float overload below.
    /// </summary>
    protected void SetAxis(string axis, BabelSignal babelAxis)
    {
        SetAxis(axis, BabelInput.GetAxisValue(babelAxis));
    }

    /// <summary>
    /// Scales the reading from minRaw..maxRaw to minAxis..maxAxis with MathUtils.Scale before
    /// writing it.
    /// </summary>
    protected void SetAxis(string axis, BabelSignal babelAxis, float minRaw, float maxRaw, float minAxis, float maxAxis)
    {
        var axisValue = BabelInput.GetAxisValue(babelAxis);
        axisValue = MathUtils.Scale(axisValue, minRaw, maxRaw, minAxis, maxAxis);
        SetAxis(axis, axisValue);
    }

    private void SetAxis(string axis, float value)
    {
        rewiredController.SetAxisValue(axis, value);
    }
}
