/*
 * Drives engine and siren sounds for a traffic vehicle from the speed reported by the SMKTrafficAI
 * in its parents. Start only registers with the scene audio service. InitManager then finds the
 * AI, fills the shared static lookup tables once and sets the idle velocity switch. Each
 * UpdateManager starts any missing sounds, turns speed into an RPM parameter and picks a velocity
 * switch. OnDisable stops both sounds, and FinalizeManager empties the shared tables so a later
 * InitManager refills them.
 */
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AkGameObj))]
public class TrafficAudioManager : BaseAudioManager
{
    PlayingAudioId trafficSound;
    PlayingAudioId sirenSound;

    SMKTrafficAI trafficData = null;

    [SerializeField] SirenType sirenType;
    [SerializeField] TrafficType trafficType;

    /// <summary>
    /// Parallel tables indexed by speed band: band i covers Min_Vel[i] to Max_Vel[i] km/h and maps
    /// linearly onto Min_RPMs[i] to Max_RPMs[i].
    /// </summary>
    int[] Min_RPMs = { 1500, 1750, 2000, 2250, 2500 };
    int[] Max_RPMs = { 2000, 2250, 2500, 2750, 3000 };
    int[] Min_Vel = { 0, 30, 60, 90, 120 };
    int[] Max_Vel = { 30, 60, 90, 120, 200 };

    float rpm;
    float carSpeed;

    static Dictionary<SirenType, AudioGroupID> sirenToAudio = new Dictionary<SirenType, AudioGroupID>();
    static Dictionary<TrafficType, AudioID> typeToAudio = new Dictionary<TrafficType, AudioID>();

    /// <summary>
    /// Shared by all instances: the first InitManager fills the tables, and later ones skip filling
    /// until FinalizeManager resets this flag.
    /// </summary>
    static bool dicInitialized = false;

    public enum SirenType
    {
        None, Ambulance, Police, Fire
    }

    public enum TrafficType
    {
        None, Car, Van, Moto, Byke, Bus, Train
    }
    
    /// <summary>
    /// Registers with the scene audio service only when one has been injected.
    /// </summary>
    protected override void Start()
    {
        if (ObjectUtil.IsNotNull(sceneAudioService))
            sceneAudioService.RegisterManager(this);        
    }

    protected override void InitManager()
    {
        FindTrafficData();
        InitDicts();
        globalAudioService.SetSwitch(AudioConstants.Switch.Velocity_Entities_Idle, gameObject);
    }
    
    void FindTrafficData()
    {
        trafficData = GetComponentInParent<SMKTrafficAI>();
    }

    void PlaySound()
    {
        // Nothing plays until the tables are filled, because the siren lookup below uses the
        // indexer, which throws for a missing key.
        if (!dicInitialized) return;
        // A traffic type with no table entry, such as Train, gets no engine event, and an engine
        // sound that is already tracked is not started again.
        if (ObjectUtil.IsNull(trafficSound) && typeToAudio.TryGetValue(trafficType, out AudioID trafficAudio))
        {
            globalAudioService.SetSwitch(AudioConstants.Switch.Velocity_Entities_Idle, gameObject);
            trafficSound = globalAudioService.PlayEvent(trafficAudio, gameObject);
        }

        if (sirenType != SirenType.None && ObjectUtil.IsNull(sirenSound))
        {
            sirenSound = globalAudioService.PlayEvent(AudioConstants.Event.Siren_On, gameObject);
            globalAudioService.SetSwitch(sirenToAudio[sirenType], gameObject);
        }
    }

    protected override void UpdateManager()
    {
        // The AI may not exist yet at init, so the search repeats each update and all audio is
        // skipped until it is found.
        if (trafficData == null)
        {
            FindTrafficData();
            return;
        }
        PlaySound();
        float metros_by_segundos = trafficData.CarSpeed;
        // CarSpeed is in metres per second, and 3.6 converts it to km/h. Example: 12.5 m/s is 45
        // km/h, which falls in band 1, so rpm = 1750 + (45 - 30) * 500 / 30 = 2000.
        float velKmH = metros_by_segundos * 3.6f;
        int indexConstantes = 0;
        if (velKmH < 30) indexConstantes = 0;
        else if (velKmH < 60) indexConstantes = 1;
        else if (velKmH < 90) indexConstantes = 2;
        else if (velKmH < 120) indexConstantes = 3;
        else if (velKmH < 200) indexConstantes = 4;
        rpm = Min_RPMs[indexConstantes] + ((velKmH - Min_Vel[indexConstantes]) *
            (Max_RPMs[indexConstantes] - Min_RPMs[indexConstantes]) / (Max_Vel[indexConstantes] - Min_Vel[indexConstantes]));
        globalAudioService.SetValue(AudioConstants.Parameters.RPM_Entities, rpm, gameObject);
        
        // The velocity switch uses the raw m/s value: below 1 is idle, up to 11 (about 40 km/h) is
        // low, up to 22 (about 79 km/h) is mid, and anything above is high.
        if (trafficData.CarSpeed < 1)
        {
            SetSwitch(AudioConstants.Switch.Velocity_Entities_Idle, gameObject);
        }
        else if (trafficData.CarSpeed <= 11)
        {
            SetSwitch(AudioConstants.Switch.Velocity_Entities_Low, gameObject);
        }
        else if (trafficData.CarSpeed <= 22)
        {
            SetSwitch(AudioConstants.Switch.Velocity_Entities_Mid, gameObject);
        }
        else if (trafficData.CarSpeed > 22)
        {
            SetSwitch(AudioConstants.Switch.Velocity_Entities_High, gameObject);
        }
        carSpeed = trafficData.CarSpeed;
    }

    void OnDisable()
    {
        // Both sounds stop whenever the component is disabled, not only when the manager is
        // finalized.
        StopEvent(ref trafficSound, true);
        StopEvent(ref sirenSound, true);
    }

    protected override void FinalizeManager()
    {
        dicInitialized = false;
        sirenToAudio.Clear();
        typeToAudio.Clear();
    }

    void InitDicts()
    {
        if (dicInitialized) return;
        // The tables are cleared first because Dictionary.Add throws on a duplicate key, and
        // entries may remain from before.
        sirenToAudio.Clear();
        typeToAudio.Clear();
        sirenToAudio.Add(SirenType.Ambulance, AudioConstants.Switch.Sirens_Ambulance);
        sirenToAudio.Add(SirenType.Fire, AudioConstants.Switch.Sirens_Fire);
        sirenToAudio.Add(SirenType.Police, AudioConstants.Switch.Sirens_Police);
        sirenToAudio.Add(SirenType.None, AudioConstants.Switch.None_);
        typeToAudio.Add(TrafficType.Bus, AudioConstants.Event.Bus_Entities);
        typeToAudio.Add(TrafficType.Byke, AudioConstants.Event.Byke_Entities);
        typeToAudio.Add(TrafficType.Car, AudioConstants.Event.Car_Entities);
        typeToAudio.Add(TrafficType.Moto, AudioConstants.Event.Moto_Entities);
        typeToAudio.Add(TrafficType.Van, AudioConstants.Event.Van_Entities);
        typeToAudio.Add(TrafficType.None, AudioConstants.Event.None);
        dicInitialized = true;
    }
}
