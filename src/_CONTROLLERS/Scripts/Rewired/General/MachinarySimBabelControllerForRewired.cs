/*
 * Adapts the truck mapping to machinery. After the full truck pass, it rewrites the gears as a
 * reverse/neutral/forward selector and merges three horn signals. It also rescales the sticks and
 * adds track, bucket and retarder inputs. Its empty overrides of SetAutomaticMode and
 * SetSecuencialGears make the truck pass skip those writes, while SetRetarder now fills the
 * Retarder buttons.
 */
using UnityEngine;

public class MachinarySimBabelControllerForRewired : ObrirexTruckBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        // Running the truck pass first lets the writes below replace its Claxon, Wiper2 and stick
        // values.
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("Gear2", BabelInput.GetButtonValue(BabelSignal.ReverseGear));
        // Gear3 acts as neutral and is set only while neither ReverseGear nor ForwardGear reads
        // pressed.
        rewiredController.SetButtonValue("Gear3", !BabelInput.GetButtonValue(BabelSignal.ReverseGear) && !BabelInput.GetButtonValue(BabelSignal.ForwardGear));
        rewiredController.SetButtonValue("Gear4", BabelInput.GetButtonValue(BabelSignal.ForwardGear));

        // Claxon is pressed when any of the three horn signals reads above 0.5.
        rewiredController.SetButtonValue("Claxon", (BabelInput.GetButtonValue(BabelSignal.Claxon1) || BabelInput.GetButtonValue(BabelSignal.Claxon2)) || BabelInput.GetButtonValue(BabelSignal.Claxon3));

        rewiredController.SetButtonValue("Drive", BabelInput.GetButtonValue(BabelSignal.ForwardGear));

        rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.Wiper));

        // These overwrite the raw stick values from the truck pass with readings scaled from 0..1
        // to -1..1.
        SetAxis("Left Stick X", BabelSignal.LeftStickX, 0, 1f, -1f, 1f);
        SetAxis("Left Stick Y", BabelSignal.LeftStickY, 0, 1f, -1f, 1f);
        SetAxis("Right Stick X", BabelSignal.RightStickX, 0, 1f, -1f, 1f);
        SetAxis("Right Stick Y", BabelSignal.RightStickY, 0, 1f, -1f, 1f);


        ScaleAxis();

        SetButtonBucketBehaviour();
    }

    private void ScaleAxis()
    {
        float leftTrack = BabelInput.GetAxisValue(BabelSignal.LeftTrack);
        leftTrack = MathUtils.Scale(leftTrack, 0f, 1f, -1f, 1f);
        rewiredController.SetAxisValue("TracksLeft", leftTrack);

        float rightTrack = BabelInput.GetAxisValue(BabelSignal.RightTrack);
        rightTrack = MathUtils.Scale(rightTrack, 0f, 1f, -1f, 1f);
        rewiredController.SetAxisValue("TracksRight", rightTrack);
    }

    /// <summary>
    /// BucketUp takes priority: with both pressed Dump is 1, and with neither pressed it is 0.
    /// </summary>
    private void SetButtonBucketBehaviour()
    {
        if (BabelInput.GetButtonValue(BabelSignal.BucketUp))
            rewiredController.SetAxisValue("Dump", 1);
        else if (BabelInput.GetButtonValue(BabelSignal.BucketDown))
            rewiredController.SetAxisValue("Dump", -1);
        else if (!BabelInput.GetButtonValue(BabelSignal.BucketUp) && !BabelInput.GetButtonValue(BabelSignal.BucketDown))
            rewiredController.SetAxisValue("Dump", 0);
    }

    protected override void SetRetarder()
    {
        rewiredController.SetButtonValue("Retarder0", BabelInput.GetButtonValue(BabelSignal.Retarder0));
        // Retarder1 is the default position; with Retarder2 pressed, for example, it is false.
        rewiredController.SetButtonValue("Retarder1", !BabelInput.GetButtonValue(BabelSignal.Retarder0) && !BabelInput.GetButtonValue(BabelSignal.Retarder2) &&
            !BabelInput.GetButtonValue(BabelSignal.Retarder3));
        rewiredController.SetButtonValue("Retarder2", BabelInput.GetButtonValue(BabelSignal.Retarder2));
        rewiredController.SetButtonValue("Retarder3", BabelInput.GetButtonValue(BabelSignal.Retarder3));


    }

    protected override void RemapGearAxisToButtons()
    {
        //el modo maquina no usa el eje gear    
    }

    protected override void SetAutomaticMode()
    {
    }

    protected override void SetSecuencialGears()
    {
    }

}
