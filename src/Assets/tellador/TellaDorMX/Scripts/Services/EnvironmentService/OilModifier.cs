// The project's OIL modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class OilModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.OIL; } }
    }
}
