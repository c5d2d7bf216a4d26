// The project's input mappers: given the input service once it is up, then asked every frame to carry an input across.
namespace TellaDor.Services
{
    public interface IMapper
    {
        void Initilize(IInputService inputService);
        void MapCheck();
    }
}
