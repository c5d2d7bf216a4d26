// The project's manager of the ICY environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class IcyManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.ICY; } }
    }
}
