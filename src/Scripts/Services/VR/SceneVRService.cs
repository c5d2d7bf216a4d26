/*
 * Per-scene VR setup. It spawns a Leap Motion rig under the main camera when the global service
 * says so. It then moves the global debug object under that camera, reloads calibration and
 * signals ready. FinalizeInScene destroys the rig.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    public class SceneVRService : ISceneVRService
    {
        [Inject]
        IGlobalVRService globalVrService;
        [Inject]
        IAWSCameraService cameraService;

        public string ServiceName { get; private set; }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        GameObject leapRig;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (globalVrService.UsesLeapMotion()) SpawnLeapMotionRig();
            globalVrService.SetDebugCenter(cameraService.MainCamera);
            globalVrService.LoadCalibration();

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
            Object.Destroy(leapRig);
        }

        public void OnExerciseEndInScene()
        {
        }

        private void SpawnLeapMotionRig()
        {
            // The rig is reused if it already exists. Resetting its local transform puts it
            // exactly at the camera's origin.
            if (ObjectUtil.IsNull(leapRig)) leapRig = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("LeapRig"));
            leapRig.transform.parent = cameraService.MainCamera;
            TransformUtils.ResetLocalTransform(leapRig.transform);
        }
    }
}
