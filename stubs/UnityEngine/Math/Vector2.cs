// Stand-in for Unity (UnityEngine): math. Seed, to be completed.
namespace UnityEngine
{
    public struct Vector2 { }
}
