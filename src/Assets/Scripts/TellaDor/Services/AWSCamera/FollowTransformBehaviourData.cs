// The project's camera behaviour settings for an external camera following the target at the offset of its pivot; the behaviour kind, target and pivot are in the base.
namespace TellaDor.Services.AWSCamera
{
    public class FollowTransformBehaviourData : AbstractCameraBehaviourData
    {
    }
}
