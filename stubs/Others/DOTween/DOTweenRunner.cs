// Stand-in for DOTween (DG.Tweening): the hook into the Unity loop that advances the tweens each frame.
namespace DG.Tweening
{
    internal static class DOTweenRunner
    {
        internal static void EnsureRunning() { }
    }
}
