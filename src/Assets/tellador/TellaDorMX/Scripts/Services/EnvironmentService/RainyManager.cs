// The project's manager of the RAINY environment modifier.
namespace TellaDor.Services.EnvironmentService
{
    public class RainyManager : ModifiersManager
    {
        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.RAINY; } }
    }
}
