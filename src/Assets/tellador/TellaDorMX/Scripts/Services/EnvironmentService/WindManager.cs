// The project's manager of the WIND environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class WindManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.WIND; } }
    }
}
