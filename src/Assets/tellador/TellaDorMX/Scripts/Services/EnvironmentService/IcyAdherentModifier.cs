// The project's ICY_ADHERENCE modifier settings of the scenery's environment setting.
namespace TellaDor.Services.EnvironmentService
{
    public class IcyAdherentModifier : ModifierEnvironment
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.ICY_ADHERENCE; } }
    }
}
