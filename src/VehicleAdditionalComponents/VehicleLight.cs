/*
 * Keeps one vehicle light function in sync across its Unity Light components and the skinned mesh
 * renderers whose shader float keyForShader switches the lit look. The wanted state is read
 * through getMethod and combined with the enable flag into CurrentStatus, which SetLights and
 * SetShader apply. DoSetMethod only refreshes that cache and hands the light id to setMethod.
 * Blink and Burst drive the visuals directly without consulting getMethod.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;

public class VehicleLight
{
    public VehicleLightsController.LightID action;
    public Func<bool> getMethod;
    public Action<VehicleLightsController.LightID> setMethod;

    /// <summary>
    /// One block is reused for every renderer. Reading the renderer's block first keeps its other
    /// per-renderer overrides when this key is written.
    /// </summary>
    private MaterialPropertyBlock _block;
    private string keyForShader = "";
    private List<Light> allLights = new List<Light>();
    private List<SkinnedMeshRenderer> renderers = new List<SkinnedMeshRenderer>();
    private bool isEnabled = true;
    private bool burstStatus = false;
    /// <summary>
    /// The first Burst call only clears this flag, so toggling starts on the second call.
    /// </summary>
    private bool firstRun = true;

    public VehicleLight(
        VehicleLightsController.LightID action,
        string keyForShader,
        List<SkinnedMeshRenderer> renderers,
        Func<bool> getMethod,
        Action<VehicleLightsController.LightID> setMethod,
        List<Light> lights)
    {
        this.keyForShader = keyForShader;
        this.action = action;
        this.setMethod = setMethod;
        this.getMethod = getMethod;
        allLights = lights;
        this.renderers = renderers;
        isEnabled = true;
        _block = new MaterialPropertyBlock();

        // The constructor already calls getMethod and walks both lists, so none of them may be
        // null.
        InitLights();
    }

    public class ShaderKeys
    {
        public const string Position = "_Position";
        public const string DippedBeam = "_Dips";
        public const string FullBeam = "_Beams";
        public const string FrontFog = "_FFog";
        public const string RearFog = "_BFog";
        public const string LeftBlinker = "_LBlinker";
        public const string RightBlinker = "_RBlinker";
        public const string Brake = "_Brakes";
        public const string RearGear = "_BackGear";
        public const string Emergency = "_Emergency";
        public const string Rotative = "_R";
        public const string FrontWork = "_B";
        public const string BackWork = "_G";
    }

    public void InitLights()
    {
        SetCurrentStatus();
        SetLights();
        SetShader();
    }

    public bool CurrentStatus { get; private set; }
    
    private void SetCurrentStatus()
    {
        // Example: with isEnabled false and getMethod returning true, the status is false.
        CurrentStatus = isEnabled && getMethod();
    }

    public void SetLights()
    {
        SetLights(CurrentStatus);
    }

    private void SetLights(bool status)
    {
        foreach (var l in allLights)
        {
            l.enabled = status;
        }
    }

    public void SetShader()
    {
        SetShader(CurrentStatus);
    }

    private void SetShader(bool status)
    {
        foreach (var skinnedMeshRenderer in renderers)
        {
            skinnedMeshRenderer.GetPropertyBlock(_block);
            _block.SetFloat(keyForShader, status ? 1 : 0);
            skinnedMeshRenderer.SetPropertyBlock(_block);
        }
    }

    public void DoSetMethod(bool force = false)
    {
        if (CurrentStatus == getMethod() && !force)
            return;

        // While a burst is lit, full beam ignores requests, even forced ones.
        if (action == VehicleLightsController.LightID.FullBeam && burstStatus)
            return;

        SetCurrentStatus();
        setMethod(action);
    }

    /// <summary>
    /// This loop never ends on its own. It starts lit and flips every blinkTime seconds until the
    /// caller stops iterating. CurrentStatus is left unchanged, so calling SetLights and SetShader
    /// afterwards restores the cached state.
    /// </summary>
    public IEnumerator<float> Blink(float blinkTime)
    {
        bool currentState = true;
        while (true)
        {
            SetShader(currentState);
            SetLights(currentState);
            currentState = !currentState;

            yield return CoroutineUtils.WaitForSeconds(blinkTime);
        }
    }

    public void Burst()
    {
        if (firstRun)
        {
            firstRun = false;
            return;
        }

        burstStatus = !burstStatus;
        // Example: the second, third and fourth calls give on, off and on. CurrentStatus follows
        // them, so a later SetLights keeps the burst state.
        CurrentStatus = burstStatus;
        SetShader(burstStatus);
        SetLights(burstStatus);
    }

    public void SetEnable(bool isEnabled)
    {
        this.isEnabled = isEnabled;
        // Forcing makes the new enable flag take effect even when getMethod's value has not
        // changed.
        DoSetMethod(true);
    }
}
