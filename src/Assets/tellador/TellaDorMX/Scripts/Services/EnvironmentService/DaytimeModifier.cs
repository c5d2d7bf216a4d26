using System;
using System.Collections.Generic;
using UnityEngine;

// The project's time of day settings: the hour of the day each daytime stands for.
namespace TellaDor.Services.EnvironmentService
{
    public class DaytimeModifier : ModifierEnvironment
    {
        [Serializable]
        public class DaytimeValue
        {
            public float DaytimeHour;
        }

        [SerializeField] private float dawnHour = 7f;
        [SerializeField] private float dayHour = 12f;
        [SerializeField] private float clearDayHour = 15f;
        [SerializeField] private float duskHour = 19.5f;
        [SerializeField] private float nightHour = 23f;

        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.DAYTIME; } }

        public Dictionary<EnvironmentParams.TDaytime, DaytimeValue> Dictionary
        {
            get
            {
                return new Dictionary<EnvironmentParams.TDaytime, DaytimeValue>
                {
                    { EnvironmentParams.TDaytime.DAWN, new DaytimeValue { DaytimeHour = dawnHour } },
                    { EnvironmentParams.TDaytime.DAY, new DaytimeValue { DaytimeHour = dayHour } },
                    { EnvironmentParams.TDaytime.CLEAR_DAY, new DaytimeValue { DaytimeHour = clearDayHour } },
                    { EnvironmentParams.TDaytime.DUSK, new DaytimeValue { DaytimeHour = duskHour } },
                    { EnvironmentParams.TDaytime.NIGHT, new DaytimeValue { DaytimeHour = nightHour } },
                };
            }
        }
    }
}
