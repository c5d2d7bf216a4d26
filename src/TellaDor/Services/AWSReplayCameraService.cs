// The project's replay camera service (bound by AWSCameraInstaller in replay mode): the instructor-station pair of
// cameras (PI and PO) used to watch a recorded exercise, moved between the recorded vehicle's pivots like the PI ones.
using System.Collections.Generic;
using TellaDor.Services.AWSCamera;

namespace TellaDor.Services
{
    public class AWSReplayCameraService : AWSPIPOCameraService
    {
        // A replay has no user vehicle (the vehicle service is not in the replay list): the installer's settings apply.
        protected override void InitializeSettingsAndBehaviours()
        {
            behaviourByType = new Dictionary<CAMERA_BEHAVIOUR, AbstractCameraBehaviourData>();
            foreach (AbstractCameraBehaviourData behaviour in _cameraBehaviourData)
                behaviourByType[behaviour.Behaviour] = behaviour;
            settingsByType = new Dictionary<LOGIC_CAMERAS, LogicCameraSetting>();
            foreach (LogicCameraSetting setting in _drivingCameraSettings)
                settingsByType[setting.CameraType] = setting;
        }
    }
}
