using UnityEngine;

// The project's traffic light logic over an iTS traffic light: cycles its lights by their times and shows the lamp of
// the light on (and, at a level crossing, the barrier). On a networked client it stops cycling and shows what the
// server sends.
public class LogicTrafficLight : MonoBehaviour
{
    public int _id;
    public TSTrafficLight tsTrafficLight;
    public GameObject greenLight;
    public GameObject yellowLight;
    public GameObject redLight;
    public GameObject barrier;
    public float currentTime;

    private bool cycling = true;
    private int playing;
    private TSTrafficLight.LightType shown = TSTrafficLight.LightType.Off;

    public TSTrafficLight.LightType LightOn()
    {
        if (tsTrafficLight == null || tsTrafficLight.lights.Length == 0)
            return TSTrafficLight.LightType.Off;
        return tsTrafficLight.lights[Mathf.Clamp(tsTrafficLight.lightToPlay, 0, tsTrafficLight.lights.Length - 1)].lightType;
    }

    // Takes the lamps of the graphic traffic light with the same id: its halo's children named green, yellow (or
    // amber) and red, else top to bottom red, yellow, green.
    public void InitializeTrafficLight(GraphicTrafficLight graphicTrafficLight)
    {
        if (graphicTrafficLight == null || graphicTrafficLight._Halo == null)
            return;

        Transform halo = graphicTrafficLight._Halo.transform;
        for (int i = 0; i < halo.childCount; i++)
        {
            GameObject lamp = halo.GetChild(i).gameObject;
            string name = lamp.name.ToLowerInvariant();
            if (name.Contains("green")) greenLight = lamp;
            else if (name.Contains("yellow") || name.Contains("amber")) yellowLight = lamp;
            else if (name.Contains("red")) redLight = lamp;
        }

        if (greenLight == null && yellowLight == null && redLight == null && halo.childCount >= 3)
        {
            redLight = halo.GetChild(0).gameObject;
            yellowLight = halo.GetChild(1).gameObject;
            greenLight = halo.GetChild(2).gameObject;
        }
        ShowLamps();
    }

    public void DisableTrafficLight()
    {
        cycling = false;
    }

    public void SetTrafficLightOn(TSTrafficLight.LightType lightOn, int timer, int rotX)
    {
        if (tsTrafficLight != null)
            tsTrafficLight.SetState(lightOn);
        currentTime = timer;
        if (barrier != null)
        {
            Vector3 angles = barrier.transform.localEulerAngles;
            barrier.transform.localEulerAngles = new Vector3(rotX, angles.y, angles.z);
        }
        ShowLamps();
    }

    private void Update()
    {
        if (tsTrafficLight == null)
            return;

        if (cycling && tsTrafficLight.lights.Length > 0)
        {
            // A light set from outside (a train at the level crossing) lasts its whole time.
            if (playing != tsTrafficLight.lightToPlay) currentTime = 0f;
            currentTime += Time.deltaTime;
            TSTrafficLight.TSLight current = tsTrafficLight.lights[Mathf.Clamp(tsTrafficLight.lightToPlay, 0, tsTrafficLight.lights.Length - 1)];
            if (currentTime >= current.lightTime)
            {
                currentTime = 0f;
                tsTrafficLight.lightToPlay = (tsTrafficLight.lightToPlay + 1) % tsTrafficLight.lights.Length;
            }
            playing = tsTrafficLight.lightToPlay;
            if (barrier != null)
                barrier.transform.localEulerAngles = new Vector3(LightOn() == TSTrafficLight.LightType.Red ? 0f : 270f, 0f, 0f);
        }
        ShowLamps();
    }

    private void ShowLamps()
    {
        TSTrafficLight.LightType on = LightOn();
        if (greenLight != null) greenLight.SetActive(on == TSTrafficLight.LightType.Green);
        if (yellowLight != null) yellowLight.SetActive(on == TSTrafficLight.LightType.Yellow);
        if (redLight != null) redLight.SetActive(on == TSTrafficLight.LightType.Red);
        if (on == shown) return;
        shown = on;
        // The light's sound (its TrafficLightAudioManager, if it has one) at green and at red.
        var sound = GetComponentInChildren<TellaDor.Services.Audio.Managers.TrafficLightAudioManager>();
        if (sound != null && on == TSTrafficLight.LightType.Green) sound.PlayGreenLightSound();
        else if (sound != null && on == TSTrafficLight.LightType.Red) sound.PlayRedLightSound();
    }
}
