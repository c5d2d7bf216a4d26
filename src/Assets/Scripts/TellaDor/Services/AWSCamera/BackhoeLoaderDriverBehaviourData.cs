// The project's camera behaviour settings for the backhoe loader driver's view; the behaviour kind, target and pivot are in the base.
namespace TellaDor.Services.AWSCamera
{
    public class BackhoeLoaderDriverBehaviourData : AbstractCameraBehaviourData
    {
    }
}
