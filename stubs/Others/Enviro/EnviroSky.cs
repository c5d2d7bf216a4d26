// Stand-in for Enviro - Sky and Weather (global namespace): the sky manager with its weather presets, current weather and zone,
// time of day, light shafts settings and the weather/thunder events. Nothing is rendered; the state is held and events raised.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnviroWeatherEffects
{
    public GameObject prefab;
}

public class EnviroWeatherPreset : ScriptableObject
{
    public string Name;
    public bool isLightningStorm;
    public float fogDensity = 0.0001f;
    public List<EnviroWeatherEffects> effectSystems = new List<EnviroWeatherEffects>();
}

// The instantiated effects of one weather preset.
public class EnviroWeatherPrefab : MonoBehaviour
{
    public EnviroWeatherPreset weatherPreset;
    public List<ParticleSystem> effectSystems = new List<ParticleSystem>();
}

// The sun/moon light with its volumetric part.
public class EnviroVolumeLight : MonoBehaviour
{
    public Light Light;
}

[System.Serializable]
public class EnviroWeather
{
    public List<EnviroWeatherPreset> weatherPresets = new List<EnviroWeatherPreset>();
    public List<EnviroWeatherPrefab> WeatherPrefabs = new List<EnviroWeatherPrefab>();
    public EnviroWeatherPreset currentActiveWeatherPreset;
}

public class EnviroZone : MonoBehaviour
{
    public string zoneName = "Global";
}

// The scene components the sky drives.
[System.Serializable]
public class EnviroComponents
{
    public WindZone windZone;
}

[System.Serializable]
public class EnviroLightShaftsSettings
{
    public float intensity = 1f;
}

[System.Serializable]
public class EnviroTime
{
    public float Hours;
}

// Added to each extra camera that should render the sky.
public class EnviroAdditionalCamera : MonoBehaviour { }

public class EnviroSky : MonoBehaviour
{
    public delegate void ZoneWeatherChanged(EnviroWeatherPreset weatherType, EnviroZone zone);
    public delegate void ThunderEvent();

    public static EnviroSky instance;

    public EnviroWeather Weather = new EnviroWeather();
    public EnviroComponents Components = new EnviroComponents();
    public EnviroTime GameTime = new EnviroTime();
    public EnviroLightShaftsSettings lightshaftsSettings = new EnviroLightShaftsSettings();
    public GameObject EffectsHolder;
    public EnviroVolumeLight directVolumeLight;
    // Seconds between two lightning strikes during a storm.
    public float thunderInterval = 20f;
    float thunderTimer;
    public EnviroZone currentZone;

    public event ZoneWeatherChanged OnZoneWeatherChanged;
    public event ThunderEvent OnThunder;

    // Assign in runtime: the sky starts once a camera tagged CameraTag is there (else at Start).
    public bool AssignInRuntime;
    public string CameraTag = "MainCamera";
    public Camera PlayerCamera;
    bool started;

    public void OnEnable()
    {
        instance = this;
    }

    public void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public void Start()
    {
        if (!AssignInRuntime) Init();
    }

    void AssignCamera()
    {
        GameObject tagged = GameObject.FindWithTag(CameraTag);
        if (tagged == null) return;
        PlayerCamera = tagged.GetComponent<Camera>();
        Init();
    }

    // Builds the effects: under EffectsHolder/VFX, one object per weather preset holding the particle systems of its effects.
    void Init()
    {
        started = true;
        if (EffectsHolder == null)
        {
            EffectsHolder = new GameObject("Enviro Effects");
            EffectsHolder.transform.SetParent(transform, false);
        }
        Transform vfx = EffectsHolder.transform.Find("VFX");
        if (vfx == null)
        {
            vfx = new GameObject("VFX").transform;
            vfx.SetParent(EffectsHolder.transform, false);
        }
        Weather.WeatherPrefabs.Clear();
        foreach (EnviroWeatherPreset preset in Weather.weatherPresets)
        {
            if (preset == null) continue;
            var holder = new GameObject(preset.Name);
            holder.transform.SetParent(vfx, false);
            EnviroWeatherPrefab prefab = holder.AddComponent<EnviroWeatherPrefab>();
            prefab.weatherPreset = preset;
            foreach (EnviroWeatherEffects effect in preset.effectSystems)
            {
                if (effect?.prefab == null) continue;
                GameObject instance = Instantiate(effect.prefab, holder.transform);
                prefab.effectSystems.AddRange(instance.GetComponentsInChildren<ParticleSystem>(true));
            }
            Weather.WeatherPrefabs.Add(prefab);
        }
        if (Weather.currentActiveWeatherPreset == null && Weather.weatherPresets.Count > 0)
            Weather.currentActiveWeatherPreset = Weather.weatherPresets[0];
    }

    // Sets the time of day (hours, 0-24).
    public void SetInternalTimeOfDay(float hours)
    {
        hours %= 24f;
        if (hours < 0f) hours += 24f;
        GameTime.Hours = hours;
    }

    // Makes the named preset the current weather and tells the listeners.
    public void ChangeWeather(string weatherName)
    {
        EnviroWeatherPreset preset = Weather.weatherPresets.Find(p => p.Name == weatherName);
        if (preset == null || preset == Weather.currentActiveWeatherPreset) return;
        Weather.currentActiveWeatherPreset = preset;
        OnZoneWeatherChanged?.Invoke(preset, currentZone);
    }

    // During a lightning storm, a strike (OnThunder) every thunderInterval seconds or so.
    public void Update()
    {
        if (!started && AssignInRuntime) AssignCamera();
        if (Weather.currentActiveWeatherPreset == null || !Weather.currentActiveWeatherPreset.isLightningStorm)
        {
            thunderTimer = 0f;
            return;
        }
        thunderTimer += Time.deltaTime;
        if (thunderTimer < thunderInterval) return;
        thunderTimer = Random.Range(-0.5f, 0.5f) * thunderInterval;
        OnThunder?.Invoke();
    }
}
