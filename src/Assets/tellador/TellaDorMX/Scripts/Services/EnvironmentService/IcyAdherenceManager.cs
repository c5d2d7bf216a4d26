// The project's manager of the ICY_ADHERENCE environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class IcyAdherenceManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.ICY_ADHERENCE; } }
    }
}
