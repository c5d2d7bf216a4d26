// The project's camera behaviour settings for a camera orbiting its target; the behaviour kind, target and pivot are in the base.
namespace TellaDor.Services.AWSCamera
{
    public class OrbitBehaviourData : AbstractCameraBehaviourData
    {
    }
}
