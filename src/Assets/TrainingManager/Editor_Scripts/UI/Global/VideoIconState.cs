// The project's state of the exercise video icon in the Training Manager editor: add a video, delete the loaded one,
// or a video being copied.
namespace TrainingManager.UI
{
    public enum VideoIconState
    {
        Add,
        Delete,
        Loading
    }
}
