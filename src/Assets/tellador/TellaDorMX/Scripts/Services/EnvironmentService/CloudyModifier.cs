// The project's CLOUDY modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class CloudyModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.CLOUDY; } }
    }
}
