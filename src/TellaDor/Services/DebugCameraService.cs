using System;
using TellaDor.Exceptions;

// The project's debug camera service (AWSCameraInstaller in Debug install mode): only the driving camera of the main
// vehicle, on its first driving pivot, with no network sharing, external pivots or camera keys.
namespace TellaDor.Services
{
    public class DebugCameraService : AWSCameraService
    {
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            try
            {
                InitializeSettingsAndBehaviours();
                CreateDrivingCamera(settingsByType[LOGIC_CAMERAS.MAIN], new CamParams(_configuration, exerciseConfiguration));
            }
            catch (Exception e)
            {
                logger.LogError(ServiceName, e.ToString());
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_LC_NOT_FOUND, e.Message);
                return;
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }
}
