// The project's DEGRADED_ASPHALT modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class DegradedAsphaltModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.DEGRADED_ASPHALT; } }
    }
}
