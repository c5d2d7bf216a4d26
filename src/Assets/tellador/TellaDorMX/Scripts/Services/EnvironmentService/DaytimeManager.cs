// The project's manager of the DAYTIME environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class DaytimeManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.DAYTIME; } }
    }
}
