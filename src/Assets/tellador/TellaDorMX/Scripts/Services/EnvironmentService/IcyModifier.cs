// The project's ICY modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class IcyModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.ICY; } }
    }
}
