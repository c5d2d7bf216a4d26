// The project's camera behaviour settings for a camera that simply follows its target (the clone camera reads its target); the behaviour kind, target and pivot are in the base.
namespace TellaDor.Services.AWSCamera
{
    public class SimpleCameraBehaviourData : AbstractCameraBehaviourData
    {
    }
}
