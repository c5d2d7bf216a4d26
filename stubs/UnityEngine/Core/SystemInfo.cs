// Stand-in for Unity (UnityEngine): SystemInfo and UnityEngine.Profiling.Profiler, answered from this machine.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;

        // Every format the stand-in's RenderTexture knows is answered as supported.
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => Enum.IsDefined(typeof(RenderTextureFormat), format);
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }

        public static long usedHeapSize => GC.GetTotalMemory(false);
        public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalAllocatedMemory() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemory() => Environment.WorkingSet;
        public static long GetTotalUnusedReservedMemory() => Math.Max(0L, Environment.WorkingSet - GC.GetTotalMemory(false));
    }
}
