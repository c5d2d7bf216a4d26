/*
 * Builds an on-screen tuning panel for anti-aliasing. At start it finds every PostProcessLayer in
 * the scene and collects the CTAA, SMAA, frustum-jitter, velocity-buffer and temporal-reprojection
 * components on the same GameObjects. Each GUI pass draws controls that read and write the
 * window's own fields, then Apply copies all those fields onto every collected component. DoStart
 * has to run before the first PrintWindow, because the toolbars need the name arrays it fills and
 * the component lists stay empty until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Holds one set of settings and pushes it unchanged to every matching component, so different
    /// settings per camera are not kept while the window applies.
    /// </summary>
    public class AntialiasingWindow : BaseWindow
    {
        /// <summary>
        /// Filled once in DoStart from what FindObjectsOfType returns, which is only active
        /// objects; layers added to the scene later are not picked up.
        /// </summary>
        List<PostProcessLayer> layers = new List<PostProcessLayer>();
        /// <summary>
        /// Each companion list holds only components found on the same GameObject as a layer, at
        /// most one per layer, since GetComponent returns the first match.
        /// </summary>
        List<CTAA_PC> ctaa = new List<CTAA_PC>();
        List<Smaa.SMAA> smaa = new List<Smaa.SMAA>();
        List<FrustumJitter> jitter = new List<FrustumJitter>();
        List<VelocityBuffer> buffers = new List<VelocityBuffer>();
        List<TemporalReprojection> temporal = new List<TemporalReprojection>();

        /// <summary>
        /// The index a toolbar returns is cast straight back to its enum, which holds only while
        /// the enum's values run 0, 1, 2 and so on in the order Enum.GetNames lists them.
        /// </summary>
        private string[] antialiasingNames;
        private string[] qualityNames;
        /// <summary>
        /// Kept as a field so the scroll position survives between GUI passes; BeginScrollView
        /// returns the updated position.
        /// </summary>
        private Vector2 scroll = Vector2.zero;

        //Common
        bool enabled = true;
        /// <summary>
        /// These starting values are written to every layer on the first Apply and replace what the
        /// scene had set, because nothing reads the components' current settings back.
        /// </summary>
        PostProcessLayer.Antialiasing mode = PostProcessLayer.Antialiasing.TemporalAntialiasing;

        //FXAA
        bool fastMode = false;
        bool keepAlpha = false;

        //SMAA
        SubpixelMorphologicalAntialiasing.Quality quality = SubpixelMorphologicalAntialiasing.Quality.High;
        bool ultraQuality;

        //TAA
        float jitterSpread = 0.75f, stationaryBlending = 0.95f, motionBlending = 0.85f, sharpness = 0.25f;

        //CTAA
        bool ctaaEnabled = false;
        /// <summary>
        /// Stored as an int although it is edited with a float slider; PrintCTAA truncates it.
        /// </summary>
        int temporalStability = 8;
        float hdrResponse = 2f;
        float ctaaSharpness = 9.52f;
        float adaptiveSharpness = 0.34f;
        float temporalJitterScale = 0.5f;
        float microShimmerReduction = 3f;
        float staticStabilityPower = 0.51f;
        bool antiShimmerMode = false;

        //Other SMAA
        bool smaaEnabled = false;
        private string[] hdrModeNames;
        private string[] qualityPresetNames;
        private string[] edgeDetectionNames;
        /// <summary>
        /// Starts at the enum's default, the member with value 0, until another is picked in the
        /// toolbar.
        /// </summary>
        Smaa.HDRMode hdrMode;
        Smaa.QualityPreset qualityPreset;
        Smaa.EdgeDetectionMethod edge;

        //PlayDead
        bool playDeadEnabled = false;
        private string[] jitterPatternNames;
        FrustumJitter.Pattern pattern;
        float patternScale = 1f;

        //VelocityBuffer
        private string[] neighborMaxSupportNames;
        VelocityBuffer.NeighborMaxSupport neighborSupport;

        //Temporal Reprojection
        private string[] neighborhoodNames;
        TemporalReprojection.Neighborhood neighborhood;
        bool unjitterColorSample;
        bool unjitterNeighborhood;
        bool unjitterReprojection;
        bool yCoCg;
        bool clipping;
        bool dilation;
        bool motionBlur;


        protected override Vector2 WindowSize() => new Vector2(600, 450);

        protected override void DoStart()
        {
            // Appends rather than replaces, so each call adds the found layers to whatever the
            // list already holds.
            layers.AddRange(UnityEngine.Object.FindObjectsOfType<PostProcessLayer>());
            foreach (PostProcessLayer layer in layers)
            {
                // Only the layer's own GameObject is searched, so a component on a child object is
                // not collected, and a missing one is skipped.
                var ctaaComponent = layer.GetComponent<CTAA_PC>();
                if (ctaaComponent != null) ctaa.Add(ctaaComponent);
                var smaaComponent = layer.GetComponent<Smaa.SMAA>();
                if (smaaComponent != null) smaa.Add(smaaComponent);
                var jitterComponent = layer.GetComponent<FrustumJitter>();
                if (jitterComponent != null) jitter.Add(jitterComponent);
                var bufferComponent = layer.GetComponent<VelocityBuffer>();
                if (bufferComponent != null) buffers.Add(bufferComponent);
                var temporalComponent = layer.GetComponent<TemporalReprojection>();
                if (temporalComponent != null) temporal.Add(temporalComponent);
            }

            antialiasingNames = Enum.GetNames(typeof(PostProcessLayer.Antialiasing));
            qualityNames = Enum.GetNames(typeof(SubpixelMorphologicalAntialiasing.Quality));

            hdrModeNames = Enum.GetNames(typeof(Smaa.HDRMode));
            edgeDetectionNames = Enum.GetNames(typeof(Smaa.EdgeDetectionMethod));
            qualityPresetNames = Enum.GetNames(typeof(Smaa.QualityPreset));

            jitterPatternNames = Enum.GetNames(typeof(FrustumJitter.Pattern));

            neighborMaxSupportNames = Enum.GetNames(typeof(VelocityBuffer.NeighborMaxSupport));

            neighborhoodNames = Enum.GetNames(typeof(TemporalReprojection.Neighborhood));

        }

        /// <summary>
        /// Called on each GUI pass. It draws the sections inside one scroll view, then applies the
        /// results in the same pass, so a change takes effect at once and every value is written
        /// again each pass, even when nothing changed.
        /// </summary>
        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);

            PrintCommon();
            // Only the section for the selected built-in mode is shown, but Apply still writes the
            // hidden sections' values, so FXAA settings chosen earlier stay on the layers after
            // switching to TAA.
            if (mode == PostProcessLayer.Antialiasing.FastApproximateAntialiasing)
                PrintFXAA();
            if (mode == PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing)
                PrintSMAA();
            if (mode == PostProcessLayer.Antialiasing.TemporalAntialiasing)
                PrintTAA();

            // Drawn whatever built-in mode is selected, so these components can run alongside it.
            PrintCTAA();
            PrintOtherSMAA();
            PrintPlayDead();

            GUILayout.EndScrollView();

            // Runs after EndScrollView so it sees the values edited in this pass.
            Apply();
        }

        private void PrintCommon()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Common");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            // A width of 600 matches the window width from WindowSize, so the toolbar spans the
            // whole window.
            mode = (PostProcessLayer.Antialiasing)GUILayout.Toolbar((int)mode, antialiasingNames, GUILayout.Width(600));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            // Apply copies this to each layer's enabled flag, which switches off the whole
            // post-processing layer, not only anti-aliasing.
            enabled = GUILayout.Toggle(enabled, "Enabled");
            GUILayout.EndHorizontal();
        }

        private void PrintFXAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Fast Approximate");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            fastMode = GUILayout.Toggle(fastMode, "Fast Mode");
            keepAlpha = GUILayout.Toggle(keepAlpha, "Keep Alpha");
            GUILayout.EndHorizontal();
        }

        private void PrintSMAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("SubPixel Morphological");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            quality = (SubpixelMorphologicalAntialiasing.Quality)GUILayout.Toolbar((int)quality, qualityNames);
            GUILayout.EndHorizontal();
        }

        private void PrintTAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Temporal");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Jitter Spread");
            // These slider ranges limit the values that can reach the layers once the slider is
            // used; the starting values lie inside each range.
            jitterSpread = GUILayout.HorizontalSlider(jitterSpread, 0.1f, 1f);
            GUILayout.Label(jitterSpread.ToString("0.00"));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Stationary Blending");
            stationaryBlending = GUILayout.HorizontalSlider(stationaryBlending, 0f, 0.99f);
            GUILayout.Label(stationaryBlending.ToString("0.00"));
            GUILayout.EndHorizontal();


            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Motion Blending");
            motionBlending = GUILayout.HorizontalSlider(motionBlending, 0f, 0.99f);
            GUILayout.Label(motionBlending.ToString("0.00"));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Sharpness");
            sharpness = GUILayout.HorizontalSlider(sharpness, 0f, 3f);
            GUILayout.Label(sharpness.ToString("0.00"));
            GUILayout.EndHorizontal();
        }

        private void PrintCTAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("CTAA");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            ctaaEnabled = GUILayout.Toggle(ctaaEnabled, "Enabled");
            GUILayout.EndHorizontal();

            // Returning early only hides the controls; Apply still writes the stored CTAA values
            // to the components while disabling them.
            if (!ctaaEnabled)
                return;

            // The int cast truncates each pass: dragging to 8.7 stores 8, and because the slider
            // is then redrawn at 8 it moves in whole steps from 3 to 16.
            temporalStability = (int)PrintSlider("Temporal Stability", temporalStability, 3, 16);
            hdrResponse = PrintSlider("HDR Response", hdrResponse, 0.001f, 4f);


            adaptiveSharpness = PrintSlider("Adaptive Sharpness", adaptiveSharpness, 0.2f, 0.5f);
            temporalJitterScale = PrintSlider("Temporal Jitter Scale", temporalJitterScale, 0f, 0.5f);
            microShimmerReduction = PrintSlider("Micro Shimmer Reduction", microShimmerReduction, 0.1f, 10f);
            staticStabilityPower = PrintSlider("Static Stability Power", staticStabilityPower, 0, 1f);

            GUILayout.BeginHorizontal(GUI.skin.box);
            antiShimmerMode = GUILayout.Toggle(antiShimmerMode, "Anti Shimmer Mode");
            GUILayout.EndHorizontal();
        }

        private void PrintOtherSMAA()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("SMAA");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            smaaEnabled = GUILayout.Toggle(smaaEnabled, "Enabled");
            GUILayout.EndHorizontal();

            if (!smaaEnabled)
                return;

            // Three unlabelled toolbars, in order for HDR mode, quality preset and edge detection.
            hdrMode = (Smaa.HDRMode)GUILayout.Toolbar((int)hdrMode, hdrModeNames, GUILayout.Width(600));
            qualityPreset = (Smaa.QualityPreset)GUILayout.Toolbar((int)qualityPreset, qualityPresetNames, GUILayout.Width(600));
            edge = (Smaa.EdgeDetectionMethod)GUILayout.Toolbar((int)edge, edgeDetectionNames, GUILayout.Width(600));
        }

        private void PrintPlayDead()
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("PlayDead");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal(GUI.skin.box);
            playDeadEnabled = GUILayout.Toggle(playDeadEnabled, "Enabled");
            GUILayout.EndHorizontal();

            // Hiding these controls does not stop them applying. The velocity-buffer and
            // reprojection values are written in Apply whether or not this toggle is on, because
            // only the frustum jitter components have their enabled flag set from it.
            if (!playDeadEnabled)
                return;

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Frustum Jitter");
            GUILayout.EndHorizontal();

            // Pattern Scale is written to the jitter component's searchScale in Apply.
            pattern = (FrustumJitter.Pattern)GUILayout.Toolbar((int)pattern, jitterPatternNames, GUILayout.Width(600));
            patternScale = PrintSlider("Pattern Scale", patternScale, 0f, 2f);

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Velocity Buffer");
            GUILayout.EndHorizontal();

            neighborSupport = (VelocityBuffer.NeighborMaxSupport)GUILayout.Toolbar((int)neighborSupport, neighborMaxSupportNames, GUILayout.Width(600));

            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label("Temporal Reprojection");
            GUILayout.EndHorizontal();

            neighborhood = (TemporalReprojection.Neighborhood)GUILayout.Toolbar((int)neighborhood, neighborhoodNames, GUILayout.Width(600));
            unjitterColorSample = GUILayout.Toggle(unjitterColorSample, "Unjitter Color Sample");
            unjitterNeighborhood = GUILayout.Toggle(unjitterNeighborhood, "Unjitter Neighborhood");
            unjitterReprojection = GUILayout.Toggle(unjitterReprojection, "Unjitter Reprojection");
            yCoCg = GUILayout.Toggle(yCoCg, "Use Y Co Cg");
            clipping = GUILayout.Toggle(clipping, "Use Clipping");
            dilation = GUILayout.Toggle(dilation, "Use Dilation");
            motionBlur = GUILayout.Toggle(motionBlur, "Use Motion Blur");
        }

        /// <summary>
        /// Draws one labelled slider row with the value shown to two decimals and returns the new
        /// value, which the caller must store. For example, PrintSlider("HDR Response", 2f, 0.001f,
        /// 4f) returns 2 until the slider is dragged.
        /// </summary>
        private float PrintSlider(string name, float currentValue, float left, float right)
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(name);
            var value = GUILayout.HorizontalSlider(currentValue, left, right);
            GUILayout.Label(value.ToString("0.00"));
            GUILayout.EndHorizontal();

            return value;
        }

        /// <summary>
        /// Copies every field to every collected component on each call, with no change check, so
        /// edits made to these components by other code are overwritten on the next GUI pass.
        /// </summary>
        private void Apply()
        {
            foreach (PostProcessLayer layer in layers)
            {
                layer.enabled = enabled;
                layer.antialiasingMode = mode;

                // The FXAA, SMAA and TAA settings are all set on each layer regardless of the
                // selected mode.
                layer.fastApproximateAntialiasing.fastMode = fastMode;
                layer.fastApproximateAntialiasing.keepAlpha = keepAlpha;

                layer.subpixelMorphologicalAntialiasing.quality = quality;

                layer.temporalAntialiasing.jitterSpread = jitterSpread;
                layer.temporalAntialiasing.stationaryBlending = stationaryBlending;
                layer.temporalAntialiasing.motionBlending = motionBlending;
                layer.temporalAntialiasing.sharpness = sharpness;
            }

            // The CTAA enabled flag is set in the same loop as its parameters, so the parameters
            // are kept up to date even while it is off.
            foreach (var component in ctaa)
            {
                component.enabled = ctaaEnabled;
                component.temporalStability = temporalStability;
                component.HDRResponse = hdrResponse;
                component.sharpness = ctaaSharpness;
                component.adaptiveSharpness = adaptiveSharpness;
                component.temporalJitterScale = temporalJitterScale;
                component.microShimmerReduction = microShimmerReduction;
                component.staticStabilityPower = staticStabilityPower;
                component.antiShimmerMode = antiShimmerMode;
            }

            foreach (var component in smaa)
            {
                component.enabled = smaaEnabled;
                component.hdrMode = hdrMode;
                component.qualityPreset = qualityPreset;
                component.edgeDetection = edge;
            }

            // Only this loop and the CTAA and SMAA loops set an enabled flag.
            foreach(var component in jitter)
            {
                component.enabled = playDeadEnabled;
                component.pattern = pattern;
                component.searchScale = patternScale;
            }

            // No enabled flag is set here or in the next loop, so these settings reach the
            // components in whatever enabled state the scene gave them.
            foreach (var component in buffers)
            {
                component.neighborhoodMaxSupport = neighborSupport;
            }

            foreach (var component in temporal)
            {
                component.neighborhood = neighborhood;
                component.unjitterColorSample = unjitterColorSample;
                component.unjitterNeighborhood = unjitterNeighborhood;
                // The Unjitter Reprojection toggle feeds the field named unjitteredReprojection.
                component.unjitteredReprojection = unjitterReprojection;
                component.YCoCgColorSpace = yCoCg;
                component.clipping = clipping;
                component.dilation = dilation;
                component.motionBlurring = motionBlur;

            }
        }
    }
}
