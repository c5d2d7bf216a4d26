// The project's manager of the OIL environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class OilManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.OIL; } }
    }
}
