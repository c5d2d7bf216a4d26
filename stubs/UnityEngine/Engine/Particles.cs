// Stand-in for Unity (UnityEngine): particle systems. Nothing is drawn: a system keeps its modules' settings, its
// playing state and the particles it emitted, each alive for its lifetime on the clock (Time.time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        // A value that Unity lets vary over a particle's life; here a constant, or a random pick between two.
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public MinMaxCurve(float constant) : this() { this.constant = constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { constant = max; constantMin = min; constantMax = max; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // A colour Unity lets vary; here a single colour.
        public struct MinMaxGradient
        {
            public Color color { get; set; }

            public MinMaxGradient(Color color) : this() { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }

            public Burst(float time, short count) : this(time, (float)count) { }
            public Burst(float time, float count) : this() { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; }
            public Burst(float time, short minCount, short maxCount) : this(time, (float)maxCount) { count = new MinMaxCurve(minCount, maxCount); }
        }

        // The modules write through to the system they belong to, as in Unity.
        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxCurve startLifetime { get => ps.lifetime; set => ps.lifetime = value; }
            public MinMaxCurve startSpeed { get => ps.speed; set => ps.speed = value; }
            public MinMaxCurve startSize { get => ps.size; set => ps.size = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public MinMaxGradient startColor { get => ps.color; set => ps.color = value.color; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }

            public void SetBursts(Burst[] bursts) => ps.bursts = bursts != null ? (Burst[])bursts.Clone() : new Burst[0];
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.shapeEnabled; set => ps.shapeEnabled = value; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
        }

        // The colliders that particles report entering or leaving.
        public struct TriggerModule
        {
            private readonly ParticleSystem ps;
            internal TriggerModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.triggerEnabled; set => ps.triggerEnabled = value; }
            public int colliderCount => ps.triggerColliders.Count;

            public void SetCollider(int index, Component collider)
            {
                while (ps.triggerColliders.Count <= index) ps.triggerColliders.Add(null);
                ps.triggerColliders[index] = collider;
            }

            public Component GetCollider(int index) => index >= 0 && index < ps.triggerColliders.Count ? ps.triggerColliders[index] : null;
        }

        private bool triggerEnabled;
        private readonly List<Component> triggerColliders = new List<Component>();
        private float duration = 5f;
        private bool loop = true;
        private MinMaxCurve lifetime = 5f;
        private MinMaxCurve speed = 5f;
        private MinMaxCurve size = 1f;
        private float simulationSpeed = 1f;
        private int maxParticles = 1000;
        private Color color = new Color(1f, 1f, 1f, 1f);
        private bool emissionEnabled = true;
        private Burst[] bursts = new Burst[0];
        private bool shapeEnabled = true;
        private Vector3 shapeScale = new Vector3(1f, 1f, 1f);
        private float shapeRadius = 1f;

        private readonly List<float> deaths = new List<float>();
        private bool playing;
        private bool paused;
        private float simulatedTime;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        // The old direct settings (Unity 5), the same values as the main module's.
        public float startSpeed { get => speed.constant; set => speed = value; }
        public float startLifetime { get => lifetime.constant; set => lifetime = value; }
        public float startSize { get => size.constant; set => size = value; }

        public bool isPlaying => playing && !paused;
        public bool isEmitting => playing && !paused && emissionEnabled;
        public float time => simulatedTime;

        private int particleCount
        {
            get
            {
                float now = Time.time;
                deaths.RemoveAll(d => d <= now);
                return deaths.Count;
            }
        }

        public void Play() { playing = true; paused = false; }
        public void Play(bool withChildren) => Play();
        public void Pause() { if (playing) paused = true; }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            playing = false;
            paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) deaths.Clear();
        }

        public void Clear() => deaths.Clear();
        public void Clear(bool withChildren) => Clear();

        // Moves the system's clock to t (restart = true) or on by t; it stays paused there, as in Unity.
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            simulatedTime = restart ? t : simulatedTime + t;
            playing = true;
            paused = true;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) AddParticle(lifetime.constant);
        }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) => AddParticle(lifetime);

        private void AddParticle(float life)
        {
            if (particleCount >= maxParticles) return;
            deaths.Add(Time.time + life);
        }
    }
}
