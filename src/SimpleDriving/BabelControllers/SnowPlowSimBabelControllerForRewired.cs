
/// <summary>
/// Runs the full truck mapping first, including retarder and lever handling, then copies the blade,
/// salt, floating mode and snowplow light buttons plus the SaltSpreaderLevel axis from Babel to
/// Rewired.
/// </summary>
public class SnowPlowSimBabelControllerForRewired : ObrirexTruckBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();
        // BladeUp reads UpBlade and BladeDown reads DownBlade; the blade turn elements use the
        // same names as their signals.
        rewiredController.SetButtonValue("BladeUp", BabelInput.GetButtonValue(BabelSignal.UpBlade));
        rewiredController.SetButtonValue("BladeDown", BabelInput.GetButtonValue(BabelSignal.DownBlade));
        rewiredController.SetButtonValue("TurnLeftBladeToTheLeft", BabelInput.GetButtonValue(BabelSignal.TurnLeftBladeToTheLeft));
        rewiredController.SetButtonValue("TurnLeftBladeToTheRight", BabelInput.GetButtonValue(BabelSignal.TurnLeftBladeToTheRight));
        rewiredController.SetButtonValue("TurnRightBladeToTheLeft", BabelInput.GetButtonValue(BabelSignal.TurnRightBladeToTheLeft));
        rewiredController.SetButtonValue("TurnRightBladeToTheRight", BabelInput.GetButtonValue(BabelSignal.TurnRightBladeToTheRight));
        rewiredController.SetButtonValue("BladeControl", BabelInput.GetButtonValue(BabelSignal.BladeControl));
        rewiredController.SetButtonValue("FloatingMode", BabelInput.GetButtonValue(BabelSignal.FloatingMode));
        rewiredController.SetButtonValue("SaltControl", BabelInput.GetButtonValue(BabelSignal.SaltControl));
        rewiredController.SetButtonValue("SnowplowRotaryLights", BabelInput.GetButtonValue(BabelSignal.SnowplowRotaryLights));
        rewiredController.SetButtonValue("SnowplowEmergencyLights", BabelInput.GetButtonValue(BabelSignal.SnowplowEmergencyLights));
     
        // The one axis added here is written as read, with no scaling.
        rewiredController.SetAxisValue("SaltSpreaderLevel", BabelInput.GetAxisValue(BabelSignal.SaltSpreaderLevel));
    }
}
