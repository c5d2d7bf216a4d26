// The project's SUNNY modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class SunnyModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.SUNNY; } }
    }
}
