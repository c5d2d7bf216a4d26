// The project's driver impairment levels simulated by the cameras (values as the script API lists them).
namespace TellaDor.Services
{
    public enum BreathalyzerLevel { NONE, LOW, MEDIUM, HIGH }

    public enum TirednessLevel { NONE, MEDIUM, HIGH }
}
