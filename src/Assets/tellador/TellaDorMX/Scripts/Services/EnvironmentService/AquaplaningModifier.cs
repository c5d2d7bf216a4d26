// The project's AQUAPLANING modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class AquaplaningModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.AQUAPLANING; } }
    }
}
