using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

// The project's replay record of the environment: time of day, weather, its intensity, the wind and the state of
// every road/weather modifier event (on when the configuration lists it).
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnvironmentData : ReplayBaseData
    {
        public TDaytime Daytime { get; private set; }
        public TWeather Weather { get; private set; }
        public TIntensity Intensity { get; private set; }
        public TIntensity IntensityWind { get; private set; }
        public TDirection DirectionWind { get; private set; }
        public Dictionary<TModifier, bool> CurrentModifierEventsState { get; private set; }

        public ReplayEnvironmentData()
        {
            CurrentModifierEventsState = new Dictionary<TModifier, bool>();
        }

        // Starts from a previous record (the frame before it when reading).
        public ReplayEnvironmentData(ReplayEnvironmentData previous) : this()
        {
            if (ObjectUtil.IsNull(previous))
                return;
            Daytime = previous.Daytime;
            Weather = previous.Weather;
            Intensity = previous.Intensity;
            IntensityWind = previous.IntensityWind;
            DirectionWind = previous.DirectionWind;
            foreach (KeyValuePair<TModifier, bool> pair in previous.CurrentModifierEventsState)
                CurrentModifierEventsState[pair.Key] = pair.Value;
        }

        public ReplayEnvironmentData(IEnvironmentConfiguration configuration) : this()
        {
            if (ObjectUtil.IsNull(configuration))
                return;
            Daytime = configuration.CurrentDaytime;
            Weather = configuration.CurrentWeather;
            Intensity = configuration.CurrentIntensity;
            IntensityWind = configuration.CurrentIntensityWind;
            EnvironmentService.EnvironmentService service = configuration as EnvironmentService.EnvironmentService;
            if (ObjectUtil.IsNotNull(service))
                DirectionWind = service.CurrentWindDirection;
            foreach (TModifier modifier in Enum.GetValues(typeof(TModifier)))
            {
                CurrentModifierEventsState[modifier] = ObjectUtil.IsNotNull(configuration.CurrentModifierEvents)
                    && configuration.CurrentModifierEvents.Contains(modifier);
            }
        }

        public override void Read(BinaryReader reader)
        {
            Daytime = (TDaytime)reader.ReadInt32();
            Weather = (TWeather)reader.ReadInt32();
            Intensity = (TIntensity)reader.ReadInt32();
            IntensityWind = (TIntensity)reader.ReadInt32();
            DirectionWind = (TDirection)reader.ReadInt32();
            CurrentModifierEventsState.Clear();
            int count = reader.ReadInt16();
            for (int i = 0; i < count; i++)
            {
                TModifier modifier = (TModifier)reader.ReadInt32();
                CurrentModifierEventsState[modifier] = reader.ReadBoolean();
            }
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)Daytime);
            writer.Write((int)Weather);
            writer.Write((int)Intensity);
            writer.Write((int)IntensityWind);
            writer.Write((int)DirectionWind);
            writer.Write((short)CurrentModifierEventsState.Count);
            foreach (KeyValuePair<TModifier, bool> pair in CurrentModifierEventsState)
            {
                writer.Write((int)pair.Key);
                writer.Write(pair.Value);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayEnvironmentData;
            if (ObjectUtil.IsNull(other))
                return false;
            if (other.Daytime != Daytime || other.Weather != Weather || other.Intensity != Intensity
                || other.IntensityWind != IntensityWind || other.DirectionWind != DirectionWind
                || other.CurrentModifierEventsState.Count != CurrentModifierEventsState.Count)
                return false;
            foreach (KeyValuePair<TModifier, bool> pair in CurrentModifierEventsState)
            {
                bool state;
                if (!other.CurrentModifierEventsState.TryGetValue(pair.Key, out state) || state != pair.Value)
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            CurrentModifierEventsState.Clear();
        }
    }
}
