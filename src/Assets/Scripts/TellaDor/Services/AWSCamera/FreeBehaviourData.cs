// The project's camera behaviour settings for a free camera; the behaviour kind, target and pivot are in the base.
namespace TellaDor.Services.AWSCamera
{
    public class FreeBehaviourData : AbstractCameraBehaviourData
    {
    }
}
