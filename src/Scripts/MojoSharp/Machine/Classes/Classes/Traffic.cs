/*
 * Drives traffic events from scripts through the injected traffic and training-manager services.
 * Each method taking a difficulty or intensity pops its strings, uppercases and parses them, and
 * every method queues its service call with MainThread.Execute. Two lookup tables built in the
 * constructor turn parsed enums into numbers: one gives the traffic intensity fraction, the other
 * the spawn distance used only by Ambulance. Route methods fetch the RouteTMStep from the training
 * manager inside the queued action.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System.Collections.Generic;
using Zenject;
using System;

namespace MojoSharp.Machine
{
    public class Traffic : Class
    {
        private enum TrafficIntensity { NONE, LOW, MODERATE, HIGH }

        [Inject]
        private ITrafficService traffic;

        [Inject]
        private ITrainingManagerSceneService tm;

        /// <summary>
        /// Maps the four intensity names to evenly spaced fractions from 0 to 1, roughly thirds.
        /// </summary>
        private Dictionary<TrafficIntensity, float> intensitiesToValue;
        /// <summary>
        /// Harder difficulty means a shorter distance: Hard 30, Medium 50, Easy 100.
        /// </summary>
        private Dictionary<TDifficulty, float> distancesToDifficulty;


        public Traffic(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
            // Runs in the constructor so both tables exist before any script method indexes them.
            InitDictionary();
        }

        private void InitDictionary()
        {
            intensitiesToValue = new Dictionary<TrafficIntensity, float>();
            intensitiesToValue[TrafficIntensity.NONE] = 0f;
            intensitiesToValue[TrafficIntensity.LOW] = 0.33f;
            intensitiesToValue[TrafficIntensity.MODERATE] = 0.66f;
            intensitiesToValue[TrafficIntensity.HIGH] = 1f;

            distancesToDifficulty = new Dictionary<TDifficulty, float>();

            distancesToDifficulty.Add(TDifficulty.Hard, 30f);
            distancesToDifficulty.Add(TDifficulty.Medium, 50f);
            distancesToDifficulty.Add(TDifficulty.Easy, 100f);
        }

        [ClassMethod("void", "string selectedIntensity", "Set the Traffic Intensity. Values: NONE - LOW - MODERATE - HIGH")]
        public void ChangeIntensity()
        {
            TrafficIntensity intensity = EnumUtils.ParseValue<TrafficIntensity>(Stack.PopString().ToUpperInvariant());
            // The value is looked up inside the lambda; "low" is uppercased to "LOW", parses to
            // LOW and sets TrafficIntensity to 0.33.
            MainThread.Execute(() => traffic.TrafficIntensity = intensitiesToValue[intensity]);
        }

        [ClassMethod("void", "string selectedEntity, string selectedDifficulty", "Makes an entity cross in front of User Vehicle. Values for Entity: PEDESTRIAN - ANIMAL - BICYCLE - TORNADO - DOG - HORSE - COW - PIGValues for Difficulty: EASY - MEDIUM - HARD")]
        public void Cross()
        {
            // Difficulty is popped first because it is the last listed argument; the entity type
            // lies beneath it on the stack.
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            TCrossingEntityType type = EnumUtils.ParseValue<TCrossingEntityType>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => traffic.SpawnCrossingEntityByDifficulty(type, difficulty));
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawn an Accident in front of User Vehicle, Values: EASY - MEDIUM - HARD")]
        public void Accident()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => traffic.SpawnAccidentByDifficulty(difficulty));
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawn a Broken Car in front of User Vehicle, Values: EASY - MEDIUM - HARD")]
        public void BrokenCar()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => traffic.SpawnBrokenCarByDifficulty(difficulty));
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawn an Ambulance in front of User Vehicle, Values: EASY - MEDIUM - HARD")]
        public void Ambulance()
        {
            var difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            // Unlike the other spawns, the ambulance is placed by distance: a Hard request puts it
            // at 30, Easy at 100.
            MainThread.Execute(() => traffic.SpawnVehicleByDistance(TVehicleType.emergency, distancesToDifficulty[difficulty]));
        }

        [ClassMethod("void", "string routeName", "Starts Traffic Route")]
        public void StartTrafficRoute()
        {
            var routeName = Stack.PopString();
            // GetStep runs when the action executes, so whichever RouteTMStep the training manager
            // holds at that time is used.
            MainThread.Execute(() => tm.GetStep<RouteTMStep>().PlayTrafficRoute(routeName));
        }

        [ClassMethod("void", "string routeName", "Stop Traffic Route")]
        public void StopTrafficRoute()
        {
            var routeName = Stack.PopString();
            MainThread.Execute(() => tm.GetStep<RouteTMStep>().StopTrafficRoute(routeName));
        }
    }
}
