/*
 * Copies Babel hardware signals onto a Rewired controller for a bike each time
 * GetInputsFromHardware runs, after the inherited step. Besides direct copies, it derives a Wheel
 * axis from steering, a Lean axis from two weight sensors and a DeviceLean axis from the roll of
 * the leftmost SteamVR controller, which is looked up lazily.
 */
using Mathf = UnityEngine.Mathf;
public class ObrirexBikeBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    private SteamVR_Controller.Device controller;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        // The Rewired Key2 element is fed from the Ignition signal.
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Ignition));

        rewiredController.SetButtonValue("KillSwitch", BabelInput.GetButtonValue(BabelSignal.KillSwitch));
        rewiredController.SetButtonValue("KickStand", BabelInput.GetButtonValue(BabelSignal.Kickstand));
        rewiredController.SetAxisValue("FrontBrake", BabelInput.GetAxisValue(BabelSignal.FrontBrake));
        rewiredController.SetAxisValue("RearBrake", BabelInput.GetAxisValue(BabelSignal.RearBrake));

        // Gear buttons go through the inherited SetButton helper rather than direct SetButtonValue
        // calls.
        SetButton("FullGearUp", BabelSignal.FullGearUp);
        SetButton("MidGearUp", BabelSignal.MiddleGearUp);
        SetButton("MidGearDown", BabelSignal.MiddleGearDown);
        SetButton("FullGearDown", BabelSignal.FullGearDown);

        ScaleWheelValue();
        ScaleLeanValue();
        rewiredController.SetAxisValue("DeviceLean", LeanAngleWithDevice());
    }

    protected override void ScaleWheelValue()
    {
        float value = BabelInput.GetAxisValue(BabelSignal.Steer);
        value = MathUtils.Scale(value, 0, 1, -1, 1);

        rewiredController.SetAxisValue("Wheel", value);
    }

    /// <summary>
    /// Returns 0 and retries the lookup on each call until a controller is found; from then on the
    /// stored controller is read every call.
    /// </summary>
    private float LeanAngleWithDevice()
    {
        if (controller != null)
        {
            SteamVR_Utils.RigidTransform controllerTransform = controller.transform;
            return NormalizeAngle(-controllerTransform.rot.eulerAngles.z);
        }

        TryGetSteamVRDevice();
        return 0;
    }

    private void ScaleLeanValue()
    {
        float rightLeanValue = BabelInput.GetAxisValue(BabelSignal.RightWeightSensor);
        float leftLeanValue = BabelInput.GetAxisValue(BabelSignal.LeftWeightSensor);
        // Right 0.7 and left 0.2 give 0.5; equal readings give 0.
        float leanValue = rightLeanValue - leftLeanValue;

        rewiredController.SetAxisValue("Lean", leanValue);
    }

    private void TryGetSteamVRDevice()
    {
        // Assigns controller only when the index is not -1, so otherwise it stays null.
        if (SteamVR_Controller.GetDeviceIndex(SteamVR_Controller.DeviceRelation.Leftmost, Valve.VR.ETrackedDeviceClass.Controller, 0) != -1)
            controller = SteamVR_Controller.Input(SteamVR_Controller.GetDeviceIndex(SteamVR_Controller.DeviceRelation.Leftmost, Valve.VR.ETrackedDeviceClass.Controller, 0));
    }

    /// <summary>
    /// Converts degrees to radians, wraps into -pi..pi with Atan2, then clamps to -1..1: -350
    /// degrees is -6.109 rad and wraps to 0.175, while 90 degrees gives 1.571, clamped to 1.
    /// </summary>
    private float NormalizeAngle(float angle)
    {
        angle *= Mathf.Deg2Rad;
        float normalAngle = Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle));
        normalAngle = Mathf.Clamp(normalAngle, -1, 1);

        return normalAngle;
    }

    public override string GetControllerName()
    {
        return "BabelMotorcycle";
    }
}
