namespace TellaDor.Services
{
    /// <summary>
    /// Screens shown over the simulation at a place and size of the screen (video help, passenger camera...).
    /// </summary>
    public interface ISpecialScreenService : ISceneService
    {
        void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height);
        void HideScreen(SpecialScreenID id);
    }
}
