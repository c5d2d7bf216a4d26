// The project's manager of the HAIL environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class HailManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.HAIL; } }
    }
}
