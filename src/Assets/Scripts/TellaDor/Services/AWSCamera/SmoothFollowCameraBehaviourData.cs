// The project's camera behaviour settings for a camera following its target smoothly; the behaviour kind, target and pivot are in the base.
namespace TellaDor.Services.AWSCamera
{
    public class SmoothFollowCameraBehaviourData : AbstractCameraBehaviourData
    {
    }
}
