// Stand-in for Vehicle Physics Pro (VehiclePhysics): the performance display, its charts and data logger.
using System.Collections.Generic;
using UnityEngine;
using EdyCommonTools;

namespace VehiclePhysics
{
    // A chart: sets up its channels once, then records a sample per step.
    public abstract class PerformanceChart
    {
        public class Reference
        {
            public float maxSpeed = 50f;
        }

        public DataLogger dataLogger;
        public VehicleBase vehicle;
        public Reference reference = new Reference();

        public abstract string Title();
        public abstract void SetupChannels();
        public abstract void RecordData();
    }

    public class VPPerformanceDisplay : VehicleBehaviour
    {
        PerformanceChart currentChart;
        public PerformanceChart customChart;

        // Each vehicle step: (re)binds the custom chart when it changed and records one sample.
        public override void FixedUpdateVehicle()
        {
            if (customChart == null) return;
            if (customChart != currentChart)
            {
                currentChart = customChart;
                customChart.vehicle = vehicle;
                customChart.dataLogger = new DataLogger();
                customChart.SetupChannels();
            }
            customChart.RecordData();
        }
    }
}

namespace EdyCommonTools
{
    public class DataLogger
    {
        public class Channel
        {
            public string name;
            public Color color;
            public float verticalOffset;
            public float scale = 1f;
            public string valueFormat = "0.00";
            public readonly List<float> values = new List<float>();

            public void Write(float value) => values.Add(value);
        }

        public readonly List<Channel> channels = new List<Channel>();

        public Channel NewChannel(string name, Color color, float verticalOffset)
        {
            var channel = new Channel { name = name, color = color, verticalOffset = verticalOffset };
            channels.Add(channel);
            return channel;
        }
    }

    public static class GColor
    {
        public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
    }
}
