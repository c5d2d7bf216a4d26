/*
 * A runtime tool for tuning the lights of the main vehicle and its trailers. Each press of the
 * bound input rebuilds a map from each descriptor's object name to all of its Light components,
 * then flips the show flag. ManageLight draws immediate-mode controls for one light and writes
 * every edited value straight back to the Light, so changes take effect live. WriteFile flattens
 * the same map into semicolon-separated lines, one header per descriptor followed by each light's
 * fields, and hands them to a temp-file writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class VehicleLightsRuntimeEditor : MonoBehaviour
{
    private const int VehicleLightsToolInputName = 100;

    private bool shouldShow = false;
    /// <summary>
    /// Spanish culture formats floats with a decimal comma, for example 1.5 becomes "1,5", so it
    /// never clashes with the semicolon that WriteLight uses as the field separator.
    /// </summary>
    protected static CultureInfo cultureInfo = new CultureInfo("es-ES");

    private IInputService inputService;
    private IVehicleService vehicleService;
    /// <summary>
    /// Rebuilt on every toggle press. Keys are descriptor object names, so two descriptors with the
    /// same name make Dictionary.Add throw during LoadLights.
    /// </summary>
    private Dictionary<string, List<Light>> allLightsByDescriptor = new Dictionary<string, List<Light>>();
    private Vector2 scrollPosition = Vector2.zero;

    [Inject]
    private void Resolve(IInputService input, IVehicleService vehicle)
    {
        inputService = input;
        vehicleService = vehicle;
        // Without an input service the tool has nothing to trigger it, so the component removes
        // itself before it tries to subscribe.
        if (inputService == null)
        {
            Destroy(this);
            return;
        }
        inputService.SubscribeButtonPressed(OnButtonPressed, VehicleLightsToolInputName);
    }

    private void OnDestroy()
    {
        allLightsByDescriptor.Clear();
        allLightsByDescriptor = null;
    }

    private void OnButtonPressed(InputEventData obj)
    {
        // Lights are reloaded before the flag flips, so the map reflects the current main vehicle
        // and trailers on every press, whether the tool is opening or closing.
        LoadLights();
        shouldShow = !shouldShow;
    }


    private void LoadLights()
    {
        allLightsByDescriptor.Clear();

        var vehicleMainDescriptor = vehicleService.MainVehicle
            .GetComponentInVehicle<VehicleLightsDescriptor>();
        allLightsByDescriptor.Add(vehicleMainDescriptor.name, AllLightsFromDescriptor(vehicleMainDescriptor));

        foreach (IUserVehicle trailer in vehicleService.Trailers)
        {
            VehicleLightsDescriptor auxDescriptor = trailer
                .GetComponentInVehicle<VehicleLightsDescriptor>();
            // Trailers are included only when they carry a lights descriptor. The main vehicle's
            // descriptor is added without this check.
            if (ObjectUtil.IsNotNull(auxDescriptor))
                allLightsByDescriptor.Add(auxDescriptor.name, AllLightsFromDescriptor(auxDescriptor));
        }
    }

    /// <summary>
    /// Concatenates the descriptor's light groups in a fixed order. A Light referenced by two
    /// groups appears twice, and WriteFile writes it twice.
    /// </summary>
    private List<Light> AllLightsFromDescriptor(VehicleLightsDescriptor descriptor)
    {
        List<Light> lightsList = new List<Light>();
        lightsList.AddRange(descriptor.PositionLights);
        lightsList.AddRange(descriptor.BeamLights);
        lightsList.AddRange(descriptor.FullBeamLights);
        lightsList.AddRange(descriptor.LeftBlinkerLights);
        lightsList.AddRange(descriptor.RightBlinkerLights);
        lightsList.AddRange(descriptor.FrontFogLights);
        lightsList.AddRange(descriptor.RearFogLights);
        lightsList.AddRange(descriptor.RearGearLights);
        lightsList.AddRange(descriptor.BrakeLights);
        return lightsList;
    }

    /// <summary>
    /// Copies the light's current values into locals, lets the GUILayout controls replace them
    /// through out parameters, and then assigns all of them back. It must run during OnGUI. Spot
    /// angle is only editable for spot lights, but it is still written back unchanged for other
    /// light types.
    /// </summary>
    private void ManageLight(Light light)
    {
        float m_range = light.range;
        float m_anguleAperture = light.spotAngle;
        Color m_color = light.color;
        float m_intensity = light.intensity;
        int m_tipoSombra = (int)light.shadows;

        GUILayout.BeginHorizontal(GUI.skin.box);
        GUILayout.BeginVertical(GUILayout.Width(RuntimeOnGUIUtils.ScreenWidthPixelsByPercentage(0.03f)));
        GUILayout.Label(light.name);
        GUILayout.EndVertical();
        GUILayout.BeginVertical(GUI.skin.box);
        RuntimeOnGUIUtils.PrintIncrementalSlider("Range", m_range, 0.1f, out m_range);
        if (light.type == LightType.Spot)
        {
            RuntimeOnGUIUtils.PrintIncrementalSlider("Spot Angle", m_anguleAperture, 10f, out m_anguleAperture);
        }

        RuntimeOnGUIUtils.PrintColor("Color", m_color, out m_color);
        RuntimeOnGUIUtils.PrintIncrementalSlider("Intensity", m_intensity, 0.1f, out m_intensity);
        // The toolbar index maps directly onto Unity's LightShadows order: 0 is None, 1 is Hard
        // and 2 is Soft.
        m_tipoSombra = GUILayout.Toolbar(m_tipoSombra, new[] { "None", "Hard Shadows", "Soft Shadows" });
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();


        light.range = m_range;
        light.spotAngle = m_anguleAperture;
        light.color = m_color;
        light.intensity = m_intensity;
        light.shadows = (LightShadows)m_tipoSombra;
    }

    /// <summary>
    /// Each descriptor contributes a header line (its name plus "Lights") followed by the lines
    /// from WriteLight. For example, "Truck" with one light of range 10 and intensity 1.5 yields
    /// "TruckLights", the light name, "Range;10", "Color;…", "Intensity;1,5" and "Shadow Type;…".
    /// </summary>
    private void WriteFile()
    {
        List<string> result = new List<string>();
        
        foreach (string descriptorName in allLightsByDescriptor.Keys)
        {
            result.Add(descriptorName + "Lights");
            foreach (Light light in allLightsByDescriptor[descriptorName])
            {
                result.AddRange(WriteLight(light));
            }
        }
        WriteTempFileUtils.WriteFile("Temp/VehicleLights.csv", result);
    }

    private List<string> WriteLight(Light light)
    {
        List<string> m_string = new List<string>();
        m_string.Add(light.name);
        m_string.Add("Range;" + light.range.ToString(cultureInfo));
        if (light.type == LightType.Spot)
            m_string.Add("Spot Angle;" + light.spotAngle.ToString(cultureInfo));
        // Color and shadows use their default ToString, not cultureInfo.
        m_string.Add("Color;" + light.color);
        m_string.Add("Intensity;" + light.intensity.ToString(cultureInfo));
        m_string.Add("Shadow Type;" + light.shadows);
        return m_string;
    }
}
