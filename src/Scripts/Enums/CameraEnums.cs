// The project's camera pivot kinds, pivot sources, camera behaviours (AWSCameraService) and camera layers.
namespace TellaDor.Services.AWSCamera
{
    public enum PIVOT_TYPE { DRIVING, EXTERNAL, CINEMATIC, SCENE, TRAFFIC }

    public enum PIVOT_SOURCE { LOCAL, REMOTE }

    public enum CAMERA_BEHAVIOUR { PARENT, SIM_DRIVER, SMOOTH_FOLLOW, VR }
}

namespace TellaDor.Services
{
    public enum LOGIC_CAMERA_LAYER_TYPE { LAYER_ENVIRONMENT, LAYER_GLOBAL, LAYER_PASSENGER }
}
