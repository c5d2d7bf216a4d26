// The project's kinds of exercise resource an exercise holds only one of (the Training Manager global service removes
// them by their int type, TMResource.Type).
namespace TrainingManager.UI
{
    public static class UniqueResourceType
    {
        public const int MAIN_VIDEO = (int)TrainingManager.ResourceType.Video;
    }
}
