// The project's manager of the FOG environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class FogManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.FOG; } }
    }
}
