/*
 * Extends the shared Babel mapping for the "ObrirexTruck" controller tag with fog lights, wipers,
 * keys, sticks, fork axes and sequential gears. Within one pass, a later write to the same Rewired
 * element replaces an earlier one, so the order matters. Automatic-mode buttons come first, then
 * the base pass, then these truck-specific values, which replace base values such as BeamLights
 * and FullBeamLights. SetRetarder is an empty hook for subclasses.
 */
using UnityEngine;
using SMKCOMUnityWin;

public class ObrirexTruckBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void GetInputsFromHardware()
    {

        SetAutomaticMode();

        base.GetInputsFromHardware();

        // The Rewired Pump button is driven by the Babel Belt signal.
        rewiredController.SetButtonValue("Pump", BabelInput.GetButtonValue(BabelSignal.Belt));

        rewiredController.SetButtonValue("FrontFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
        rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.BackFogLights));

        rewiredController.SetButtonValue("Wiper1", BabelInput.GetButtonValue(BabelSignal.WiperI));
        rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.WiperII));
        rewiredController.SetButtonValue("Wiper3", BabelInput.GetButtonValue(BabelSignal.WiperIII));
        rewiredController.SetButtonValue("Water", BabelInput.GetButtonValue(BabelSignal.Water));

        rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.LowBeamLights));
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.HighBeamLights));

        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key2));
        rewiredController.SetButtonValue("Key1Goal", BabelInput.GetButtonValue(BabelSignal.Key1Goal));

        rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.WarningLights));

        // Throttle and Clutch are read again and rewritten with the same raw values the base pass
        // set.
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.Clutch));

        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));

        rewiredController.SetAxisValue("Left Stick X", BabelInput.GetAxisValue(BabelSignal.LeftStickX));
        rewiredController.SetAxisValue("Left Stick Y", BabelInput.GetAxisValue(BabelSignal.LeftStickY));
        rewiredController.SetAxisValue("Right Stick X", BabelInput.GetAxisValue(BabelSignal.RightStickX));
        rewiredController.SetAxisValue("Right Stick Y", BabelInput.GetAxisValue(BabelSignal.RightStickY));

        SetForkInputs();

        SetRetarder();

        // The wheel and sequential-gear writes run last; subclasses that override these virtual
        // calls with empty bodies skip those writes.
        ScaleWheelValue();
        SetSecuencialGears();
    }


    /// <summary>
    /// Called once per pass and empty here.
    /// </summary>
    protected virtual void SetRetarder()
    {

    }

    /// <summary>
    /// Flecha and Anchura are written raw, while Lift, Tilt and SideShift pass through
    /// MathUtils.Scale from 0..1 to -1..1.
    /// </summary>
    private void SetForkInputs()
    {
        rewiredController.SetAxisValue("Flecha", BabelInput.GetAxisValue(BabelSignal.ForkFlecha));
        rewiredController.SetAxisValue("Anchura", BabelInput.GetAxisValue(BabelSignal.ForkAnchura));
        rewiredController.SetAxisValue("Lift", MathUtils.Scale(BabelInput.GetAxisValue(BabelSignal.ForkLift), 0f, 1f, -1f, 1f));
        rewiredController.SetAxisValue("Tilt", MathUtils.Scale(BabelInput.GetAxisValue(BabelSignal.ForkTilt), 0f, 1f, -1f, 1f));
        rewiredController.SetAxisValue("SideShift", MathUtils.Scale(BabelInput.GetAxisValue(BabelSignal.ForkSideShift), 0f, 1f, -1f, 1f));
    }


    public override string GetControllerName()
    {
        return "ObrirexTruck";
    }
}
