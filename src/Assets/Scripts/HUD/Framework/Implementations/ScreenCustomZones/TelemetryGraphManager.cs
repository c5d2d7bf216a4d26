using System.Collections.Generic;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// The project's scrolling telemetry graph of the instructor screen: each channel samples a telemetry value every
// frame into a fixed-length history and is drawn as a coloured line on the graph texture (shown on graphImage);
// channels can be shown or hidden. Subclasses choose the channels in CreateChannels.
namespace TellaDor.HUD
{
    public abstract class TelemetryGraphManager : MonoBehaviour
    {
        protected class Channel
        {
            public Color color;
            public TelemetryId id;
            public bool visible;
            public readonly Queue<float> samples = new Queue<float>();
        }

        public int samples = 256;
        public int graphHeight = 128;
        public float minValue = 0f;
        public float maxValue = 1f;
        public Image graphImage;

        [Inject]
        protected IGlobalTelemetryService telemetryService;

        protected readonly List<Channel> channels = new List<Channel>();

        private Texture2D _graph;
        private Color[] _clear;

        public Texture2D Graph { get { return _graph; } }

        protected abstract void CreateChannels();

        protected void AddChannel(Color color, TelemetryId id, bool visible)
        {
            channels.Add(new Channel { color = color, id = id, visible = visible });
        }

        public void ShowChannel(int index, bool visible)
        {
            if (index < 0 || index >= channels.Count) return;
            channels[index].visible = visible;
        }

        protected virtual void Awake()
        {
            _graph = new Texture2D(samples, graphHeight);
            _clear = new Color[samples * graphHeight];
            for (int i = 0; i < _clear.Length; i++) _clear[i] = Color.clear;
            CreateChannels();
            if (graphImage != null)
                graphImage.sprite = Sprite.Create(_graph, new Rect(0, 0, samples, graphHeight), new Vector2(0.5f, 0.5f));
        }

        protected virtual void Update()
        {
            if (telemetryService == null) return;

            foreach (Channel channel in channels)
            {
                float value;
                if (!telemetryService.TryGetValue(channel.id, out value)) value = minValue;
                channel.samples.Enqueue(value);
                while (channel.samples.Count > samples) channel.samples.Dequeue();
            }
            Draw();
        }

        private void Draw()
        {
            _graph.SetPixels(_clear);
            float range = Mathf.Approximately(maxValue, minValue) ? 1f : maxValue - minValue;
            foreach (Channel channel in channels)
            {
                if (!channel.visible) continue;
                int x = samples - channel.samples.Count;
                foreach (float value in channel.samples)
                {
                    int y = Mathf.Clamp(Mathf.RoundToInt((value - minValue) / range * (graphHeight - 1)), 0, graphHeight - 1);
                    _graph.SetPixel(x++, y, channel.color);
                }
            }
            _graph.Apply();
        }
    }
}
