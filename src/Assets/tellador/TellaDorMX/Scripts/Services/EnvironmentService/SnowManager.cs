// The project's manager of the SNOW environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class SnowManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.SNOW; } }
    }
}
