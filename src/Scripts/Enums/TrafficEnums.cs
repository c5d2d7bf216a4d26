// The project's traffic settings: difficulty, crossing entity kinds and traffic vehicle kinds.
namespace TellaDor.Services
{
    public enum TDifficulty { Easy, Medium, Hard }

    public enum TCrossingEntityType { pedestrian, tornado }

    public enum TVehicleType { car, emergency }
}
