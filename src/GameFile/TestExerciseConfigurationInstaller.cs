/*
 * Test installer that builds an exercise configuration from a serialized template and a parameter
 * dictionary. It binds both by id, and only for injection into SceneExerciseConfigurationPlugin.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

public class TestExerciseConfigurationInstaller : MonoInstaller
{
    public Settings settings;

    public List<KeyValue> exerciseParameters;

    [SerializeField]
    private ExerciseTemplate template;

    /// <summary>
    /// Read inside InstallBindings, so it must already be injected from a parent container when
    /// installation runs.
    /// </summary>
    [Inject]
    private IVehicleDatabaseService vehicledb;

    private IExerciseConfiguration exerciseConf;
    private Dictionary<string, string> exerciseParametersDict;

    public override void InstallBindings()
    {
        exerciseConf = new ExerciseConfiguration(template);

        Container.BindInstance<IExerciseConfiguration>(exerciseConf)
            .WithId("testConfiguration")
            .AsSingle()
            .WhenInjectedInto<SceneExerciseConfigurationPlugin>();

        exerciseParametersDict = new Dictionary<string, string>();
        // Filled after the configuration binding and before the dictionary binding; it stays empty
        // when overriding is off.
        OverrideExerciseParameters();

        Container.BindInstance<Dictionary<string, string>>(exerciseParametersDict, false)
            .WithId("testParameters")
            .AsSingle()
            .WhenInjectedInto<SceneExerciseConfigurationPlugin>();
    }

    private void OverrideExerciseParameters()
    {
        if (settings.overrideExerciseParameters)
        {
            // Override the initial vehicleid parameter.
            var vehicleMenuKey = vehicledb.GetMenuKeyFromId(settings.userVehicleId);
            // The appended entry stays in the serialized list, so each installation adds one more
            // VEHICLE_TYPE entry to it.
            exerciseParameters.Add(new TestExerciseConfigurationInstaller.KeyValue("VEHICLE_TYPE", vehicleMenuKey));

            // The first occurrence of a key wins: entries A=1 then A=2 give A=1.
            foreach (var item in exerciseParameters)
            {
                if (!exerciseParametersDict.ContainsKey(item.key))
                    exerciseParametersDict.Add(item.key, item.value);
            }
            // Forces VEHICLE_TYPE to the database menu key even when an earlier list entry
            // supplied its own value.
            exerciseParametersDict["VEHICLE_TYPE"] = vehicleMenuKey;
        }
    }

    [Serializable]
    public class Settings
    {
        public bool overrideExerciseParameters;
        [ConstPopup(typeof(VehicleDatabase.UserVehicleId))]
        public int userVehicleId;
    }

    [Serializable]
    public class KeyValue
    {
        public string key;
        public string value;

        public KeyValue(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
