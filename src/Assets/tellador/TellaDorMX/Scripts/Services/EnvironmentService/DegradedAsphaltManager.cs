// The project's manager of the DEGRADED_ASPHALT environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class DegradedAsphaltManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.DEGRADED_ASPHALT; } }
    }
}
