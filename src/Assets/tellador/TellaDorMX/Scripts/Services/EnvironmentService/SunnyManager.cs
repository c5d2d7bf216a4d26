// The project's manager of the SUNNY environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class SunnyManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.SUNNY; } }
    }
}
