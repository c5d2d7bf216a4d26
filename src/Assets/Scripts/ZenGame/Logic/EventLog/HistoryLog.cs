using System;
using System.Xml.Serialization;
using TellaDor.Services;
using TellaDor.Services.Infraction;

// The project's exercise history entries, kept by EventHistoryLogger and sent with the session results:
// an id, the exercise time and a text; events (vehicle, traffic, passengers, environment, orchestrator),
// breakdowns, infractions and driving (praxis) errors.
namespace TellaDor
{
    [Serializable]
    public abstract class HistoryLog
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public float Time { get; set; }

        [XmlText]
        public string Body { get; set; }
    }

    [Serializable]
    public class EventHistory : HistoryLog
    {
    }

    [Serializable]
    public class EventHistoryLog : EventHistory
    {
        public EventHistoryLog()
        {
        }

        public EventHistoryLog(int id, float time)
        {
            Id = id;
            Time = time;
        }
    }

    [Serializable]
    public class EnvironmentHistoryLog : EventHistoryLog
    {
        public EnvironmentHistoryLog()
        {
        }

        public EnvironmentHistoryLog(int id, string localizationKey, float time) : base(id, time)
        {
            Body = localizationKey;
        }
    }

    [Serializable]
    public class BreakdownHistoryLog : EventHistory
    {
        public BreakdownHistoryLog()
        {
        }

        public BreakdownHistoryLog(VehicleDynamics.Breakdown.Breakdown breakdown, float time)
        {
            Id = (int)breakdown.Id;
            Time = time;
            Body = breakdown.Id.ToString();
        }
    }

    [Serializable]
    public class InfractionHistoryLog : HistoryLog
    {
        public InfractionHistoryLog()
        {
        }

        public InfractionHistoryLog(InfractionEventData data, ILocalizationService localization)
        {
            Id = (int)data.Id;
            Time = data.Time;
            Body = localization.Get(data.LocutionKey);
        }
    }

    [Serializable]
    public class DrivingErrorHistoryLog : InfractionHistoryLog
    {
        public DrivingErrorHistoryLog()
        {
        }

        public DrivingErrorHistoryLog(InfractionEventData data, ILocalizationService localization) : base(data, localization)
        {
        }
    }
}
