// Stand-in for Advanced FPS Counter (CodeStage.AdvancedFPSCounter): frame rate and memory counters fed one frame time at a time.
using System;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public class FPSCounterData
    {
        const int AverageSamples = 50;
        readonly float[] samples = new float[AverageSamples];
        int count, next;

        public int LastValue;
        public int LastAverageValue;
        public float LastRenderValue;

        // Records one frame: its duration in seconds and the render time in milliseconds.
        public void AddFrame(float frameSeconds, float renderMilliseconds)
        {
            if (frameSeconds <= 0f) return;
            float fps = 1f / frameSeconds;
            samples[next] = fps;
            next = (next + 1) % AverageSamples;
            count = Math.Min(count + 1, AverageSamples);
            float sum = 0f;
            for (int i = 0; i < count; i++) sum += samples[i];
            LastValue = (int)Math.Round(fps);
            LastAverageValue = (int)Math.Round(sum / count);
            LastRenderValue = renderMilliseconds;
        }
    }

    public class MemoryCounterData
    {
        // Megabytes.
        public long LastAllocatedValue;
        public long LastTotalValue;

        public void Update()
        {
            LastAllocatedValue = GC.GetTotalMemory(false) / (1024 * 1024);
            LastTotalValue = GC.GetGCMemoryInfo().HeapSizeBytes / (1024 * 1024);
        }
    }

    public class AFPSCounter : MonoBehaviour
    {
        public FPSCounterData fpsCounter = new FPSCounterData();
        public MemoryCounterData memoryCounter = new MemoryCounterData();

        // Each frame: its duration and the memory in use.
        public void Update()
        {
            float dt = Time.unscaledDeltaTime;
            fpsCounter.AddFrame(dt, dt * 1000f);
            memoryCounter.Update();
        }
    }
}
