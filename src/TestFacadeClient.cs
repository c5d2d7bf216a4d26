/*
 * On injection, casts the camera service to AWSCameraService and creates a driving camera from the
 * first injected setting. Two buttons then cycle scene pivots and switch to smooth follow on
 * target.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

public class TestFacadeClient : MonoBehaviour
{
    private IAWSCameraService cameraService;
    private LogicCameraSetting[] camsettings;

    public GameObject target;

    [Inject]
    void Resolve(IAWSCameraService fac, LogicCameraSetting[] camset, IConfiguration configuration, IExerciseConfiguration exercise)
    {
        cameraService = fac;
        // The cast below throws unless the standard AWSCameraService is bound, and camset must
        // contain at least one setting.
        camsettings = camset;

        ((AWSCameraService)cameraService).CreateDrivingCamera(camsettings[0], new CamParams(configuration, exercise));
    }

    void OnGUI()
    {
        if(GUI.Button(new Rect(0, 0,128, 32),"Next Scene Camera"))
        {
            cameraService.NextPivot(PIVOT_TYPE.SCENE);
        }
        if(GUI.Button(new Rect(0, 35, 128,32),"Smooth follow"))
        {
            // The null is cast to Pivot so that the compiler can pick the ChangeBehaviour
            // overload.
            cameraService.ChangeBehaviour(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, target, (Pivot)null);
        }
    }
}
