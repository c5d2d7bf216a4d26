// The project's WIND modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class WindModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.WIND; } }
    }
}
