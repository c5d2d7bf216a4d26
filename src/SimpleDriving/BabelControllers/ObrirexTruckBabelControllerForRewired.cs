
/// <summary>
/// Maps truck inputs like the car mapping and adds doors, a trailer brake, a retarder and a
/// multifunction lever. Each call runs the inherited step, then direct button and axis copies, then
/// derived inputs. The five Babel retarder switches become six Rewired buttons, Retarder0 to
/// Retarder5, of which at most one is true, and the lever signals go through the inherited
/// SetButton helper.
/// </summary>
public class ObrirexTruckBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("FrontFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
        rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.BackFogLights));
        rewiredController.SetButtonValue("Wiper1", BabelInput.GetButtonValue(BabelSignal.Wiper1));
        rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.Wiper2));
        rewiredController.SetButtonValue("Wiper3", BabelInput.GetButtonValue(BabelSignal.Wiper3));
        rewiredController.SetButtonValue("Water", BabelInput.GetButtonValue(BabelSignal.Water));
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Key2));
        rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.Warning));
        rewiredController.SetButtonValue("HandBrake", BabelInput.GetButtonValue(BabelSignal.HandBrake));
        rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));
        // Door names differ: MainDoor reads OpenDoor1 and SecondaryDoors reads OpenDoor2.
        rewiredController.SetButtonValue("MainDoor", BabelInput.GetButtonValue(BabelSignal.OpenDoor1));
        rewiredController.SetButtonValue("SecondaryDoors", BabelInput.GetButtonValue(BabelSignal.OpenDoor2));
        rewiredController.SetButtonValue("DifferentialLock", BabelInput.GetButtonValue(BabelSignal.DifferentialLock));
        rewiredController.SetButtonValue("ABS", BabelInput.GetButtonValue(BabelSignal.ABS));
        rewiredController.SetButtonValue("ASR", BabelInput.GetButtonValue(BabelSignal.ASR));

        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
        rewiredController.SetAxisValue("TrailerBrake", BabelInput.GetAxisValue(BabelSignal.TrailerBrake));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));

        SetRetarder();
        ScaleWheelValue();
        SetSecuencialGears();
        SetAutomaticMode();
        SetMultifunctionLever();
        RemapGearAxisToButtons();
    }

    /// <summary>
    /// Virtual; SnowPlowSim keeps this version. RetarderN is true only when switches 1 to N are on
    /// and the rest off, so Retarder0 means all five off.
    /// </summary>
    protected virtual void SetRetarder()
    {
        rewiredController.SetButtonValue("Retarder0", RetarderAcomplish(false, false, false, false, false));
        rewiredController.SetButtonValue("Retarder1", RetarderAcomplish(true, false, false, false, false));
        rewiredController.SetButtonValue("Retarder2", RetarderAcomplish(true, true, false, false, false));
        rewiredController.SetButtonValue("Retarder3", RetarderAcomplish(true, true, true, false, false));
        rewiredController.SetButtonValue("Retarder4", RetarderAcomplish(true, true, true, true, false));
        rewiredController.SetButtonValue("Retarder5", RetarderAcomplish(true, true, true, true, true));
    }

    /// <summary>
    /// True only when all five switch states equal the expected ones, stopping at the first
    /// mismatch. Switches 1 and 2 on with the rest off match only Retarder2; switch 2 on alone
    /// matches no pattern, so all six buttons are false.
    /// </summary>
    private bool RetarderAcomplish(bool ret1 = false, bool ret2 = false, bool ret3 = false, bool ret4 = false, bool ret5 = false)
    {
        return (BabelInput.GetButtonValue(BabelSignal.Retarder1) == ret1) &&
            (BabelInput.GetButtonValue(BabelSignal.Retarder2) == ret2) &&
            (BabelInput.GetButtonValue(BabelSignal.Retarder3) == ret3) &&
            (BabelInput.GetButtonValue(BabelSignal.Retarder4) == ret4) &&
            (BabelInput.GetButtonValue(BabelSignal.Retarder5) == ret5);
    }

    /// <summary>
    /// Each lever signal is written under the Rewired name matching the signal name.
    /// </summary>
    private void SetMultifunctionLever()
    {
        SetButton("MultifunctionLeverBack", BabelSignal.MultifunctionLeverBack);
        SetButton("MultifunctionLeverFront", BabelSignal.MultifunctionLeverFront);
        SetButton("MultifunctionLeverUp", BabelSignal.MultifunctionLeverUp);
        SetButton("MultifunctionLeverButton", BabelSignal.MultifunctionLeverButton);
        SetButton("MultifunctionLeverRotUp", BabelSignal.MultifunctionLeverRotUp);
        SetButton("MultifunctionLeverRotDown", BabelSignal.MultifunctionLeverRotDown);
        SetButton("MultifunctionLeverRotButton", BabelSignal.MultifunctionLeverRotButton);
    }
}
