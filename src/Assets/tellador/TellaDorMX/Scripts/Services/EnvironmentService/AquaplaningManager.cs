// The project's manager of the AQUAPLANING environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class AquaplaningManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.AQUAPLANING; } }
    }
}
