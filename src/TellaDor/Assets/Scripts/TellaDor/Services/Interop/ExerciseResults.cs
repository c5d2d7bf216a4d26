// The project's ExerciseResults: what the end-of-session message reports to the school server: the statistic
// values (as texts, by statistic) and the exercise's events, infractions and goals.
using System.Collections.Generic;

namespace TellaDor.Event
{
    public class ExerciseResults
    {
        public string DistanceTraveled;
        public string DrivingTime;
        public string Speed;
        public string Emissions;
        public string Fuel;
        public string Range;
        public string Gears;
        public string Clutches;
        public string GasTime;
        public string ClutchTime;
        public string BrakeTime;
        public string WrongGearShifts;
        public string GearTimeB2;
        public string GearTimeB1;
        public string GearTime0;
        public string GearTime1;
        public string GearTime2;
        public string GearTime3;
        public string GearTime4;
        public string GearTime5;
        public string GearTime6;
        public string GearTime7;
        public string GearTime8;
        public string GearTime9;
        public string GearTime10;
        public string GearTime11;
        public string GearTime12;
        public string GearTime13;
        public string GearTime14;
        public string GearTime15;
        public string GearTime16;
        public string FuelRate;
        public string AccumulatedConsumption;
        public string SnowVol;
        public string MaxPitching;
        public string MaxRolling;
        public string SandGro;
        public string SandDum;
        public string RockGro;
        public string RockDum;
        public string MatCru;

        public List<EventHistory> events;
        public List<InfractionHistoryLog> infractions;
        public List<string> goals;
    }
}
