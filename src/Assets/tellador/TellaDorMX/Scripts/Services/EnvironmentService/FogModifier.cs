// The project's FOG modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class FogModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.FOG; } }
    }
}
