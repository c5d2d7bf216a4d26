// Stand-in for More Effective Coroutines (MovementEffects): the hook into the Unity loop (creation of the shared instance).
namespace MovementEffects
{
    public partial class Timing
    {
        static Timing CreateInstance() => new Timing();
    }
}
