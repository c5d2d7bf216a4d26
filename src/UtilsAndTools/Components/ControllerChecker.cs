/*
 * Each frame, polls the leftmost and rightmost SteamVR controllers and sets the public
 * triggerPressed flag when either one holds its trigger (Axis1) down.
 */
using UnityEngine;
using Valve.VR;
using TellaDor.Services.VR;

public class ControllerChecker : MonoBehaviour
{
    public bool triggerPressed = false;
    bool triggerLeftPressed = false;
    bool triggerRightPressed = false;
    void Update()
    {
        CheckTrigger(SteamVR_Controller.DeviceRelation.Leftmost, out triggerLeftPressed);
        CheckTrigger(SteamVR_Controller.DeviceRelation.Rightmost, out triggerRightPressed);

        triggerPressed = triggerLeftPressed || triggerRightPressed;
    }

    void CheckTrigger(SteamVR_Controller.DeviceRelation deviceRelation, out bool triggerToSet)
    {
        var device = SteamVR_Controller.Input(SteamVR_Controller.GetDeviceIndex(deviceRelation));

        // A device that cannot be resolved counts as not pressed.
        triggerToSet = device != null && device.GetPress(EVRButtonId.k_EButton_Axis1);
    }
}
