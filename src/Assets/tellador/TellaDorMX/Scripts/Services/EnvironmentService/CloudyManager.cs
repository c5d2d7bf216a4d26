// The project's manager of the CLOUDY environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class CloudyManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.CLOUDY; } }
    }
}
