
/// <summary>
/// Runs the whole car mapping first, then copies the transmission, differential lock and snowplow
/// rotary light buttons from Babel to Rewired.
/// </summary>
public class ObrirexCar4WDBabelControllerForRewired : ObrirexCarBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("Transmission1", BabelInput.GetButtonValue(BabelSignal.Transmission1));
        rewiredController.SetButtonValue("Transmission2", BabelInput.GetButtonValue(BabelSignal.Transmission2));
        rewiredController.SetButtonValue("DifferentialLock", BabelInput.GetButtonValue(BabelSignal.DifferentialLock));
        rewiredController.SetButtonValue("SnowplowRotaryLights", BabelInput.GetButtonValue(BabelSignal.SnowplowRotaryLights));
    }
}
