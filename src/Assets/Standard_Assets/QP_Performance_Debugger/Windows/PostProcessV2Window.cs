/*
 * Runs a runtime debug window that edits post-processing settings and reflection probe intensity
 * in the scene. Refresh looks up a PostProcessVolume, takes its profile and collects all
 * ReflectionProbes. It runs once from DoStart and again whenever the Refresh button is pressed.
 * Each PrintWindow call draws one collapsible section per effect, and every edit is written
 * straight into the profile's settings on that pass. Probe intensity is the only exception: it is
 * held in a field until Apply copies it to the cached probes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class PostProcessV2Window : BaseWindow
    {
        /// <summary>
        /// Scroll offset of the effect list, kept in a field so the position carries over between
        /// redraws; Vector3.zero converts implicitly to Vector2.
        /// </summary>
        private Vector2 scroll = Vector3.zero;

        /// <summary>
        /// Open or closed state of each section, flipped by that section's header button; every
        /// section starts closed.
        /// </summary>
        private bool printAmbientOcc = false;
        private bool printBloom = false;
        private bool printColorGrading = false;
        private bool printScreenSpaceReflection = false;
        private bool printDepthOfField = false;
        private bool printMotionBlur = false;

        /// <summary>
        /// Set only by Refresh; when it or profile is null, PrintWindow shows just the error view.
        /// </summary>
        private PostProcessVolume volume;

        private PostProcessProfile profile;

        /// <summary>
        /// Pending probe intensity, 0 to 2 on the slider; probes see it only when Apply is pressed.
        /// </summary>
        private float intensity = 0.5f;

        /// <summary>
        /// Probes found by the last Refresh; probes added to the scene later stay unaffected until
        /// Refresh runs again.
        /// </summary>
        private List<ReflectionProbe> reflections = new List<ReflectionProbe>();

        private bool printReflections = false;

        protected override Vector2 WindowSize()
        {
            return new Vector2(350, 450);
        }

        protected override void DoStart()
        {
            Refresh();
        }

        protected override void PrintWindow()
        {
            // This guard lets every Print* section below use profile without its own null check.
            if (volume == null || profile == null)
            {
                PrintError();
                PrintRefresh();
                return;
            }

            // The scroll view must be closed by EndScrollView before Refresh is drawn, so the
            // button stays outside the scrolled area and is always visible.
            scroll = GUILayout.BeginScrollView(scroll);
            PrintAmbientOcc();
            PrintBloom();
            PrintColorGrading();
            PrintScreenSpaceReflection();
            PrintDepthOfField();
            PrintMotionBlur();
            PrintReflectionIntensity();
            GUILayout.EndScrollView();
            PrintRefresh();
        }

        private void PrintRefresh()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Refresh"))
                Refresh();
            GUILayout.EndHorizontal();
        }

        private void Refresh()
        {
            volume = FindObjectOfType<PostProcessVolume>();
            // Left null when no volume exists, which sends PrintWindow down the error path.
            profile = volume != null ? volume.profile : null;
            // Replaces the whole list, so probes destroyed since the last call are dropped.
            reflections = FindObjectsOfType<ReflectionProbe>().ToList();
        }

        /// <summary>
        /// Returns the parsed number, or the unchanged current value when the text does not parse,
        /// so a half-typed entry like "-" keeps the old setting instead of resetting it.
        /// </summary>
        private static float ParseField(string text, float current)
        {
            float parsed;
            return float.TryParse(text, out parsed) ? parsed : current;
        }

        private void PrintAmbientOcc()
        {
            if (GUILayout.Button("Ambient Occlusion"))
                printAmbientOcc = !printAmbientOcc;
            if (!printAmbientOcc) return;


            var ao = profile.GetSetting<AmbientOcclusion>();
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            ao.enabled.value = GUILayout.Toggle(ao.enabled.value, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Intensity");
            // The slider writes first, then the text field shows that value with at most two
            // decimals and parses it back. For example, 1.234 is shown as "1.23", so even an
            // untouched field stores 1.23. Either control can change the value on a given pass.
            ao.intensity.value = GUILayout.HorizontalSlider(ao.intensity.value, 0, 4);
            ao.intensity.value = ParseField(GUILayout.TextField(ao.intensity.value.ToString("#.##")), ao.intensity.value);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Thickness Modifier");
            // Same slider-then-field pattern as intensity, with a slider range of 1 to 10.
            ao.thicknessModifier.value = GUILayout.HorizontalSlider(ao.thicknessModifier.value, 1, 10);
            ao.thicknessModifier.value = ParseField(GUILayout.TextField(ao.thicknessModifier.value.ToString("#.##")), ao.thicknessModifier.value);
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        private void PrintBloom()
        {
            if (GUILayout.Button("Bloom"))
                printBloom = !printBloom;
            if (!printBloom) return;

            var bm = profile.GetSetting<Bloom>();
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            bm.enabled.value = GUILayout.Toggle(bm.enabled.value, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Intensity");
            // Bloom intensity and threshold both use a 0 to 10 slider and the same
            // slider-then-field pattern.
            bm.intensity.value = GUILayout.HorizontalSlider(bm.intensity.value, 0f, 10f);
            bm.intensity.value = ParseField(GUILayout.TextField(bm.intensity.value.ToString("#.##")), bm.intensity.value);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Threshold ");
            bm.threshold.value = GUILayout.HorizontalSlider(bm.threshold.value, 0f, 10f);
            bm.threshold.value = ParseField(GUILayout.TextField(bm.threshold.value.ToString("#.##")), bm.threshold.value);
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        private void PrintColorGrading()
        {
            if (GUILayout.Button("Color Grading"))
                printColorGrading = !printColorGrading;
            if (!printColorGrading) return;

            // Every control in this block writes to the ColorGrading setting of the shared
            // profile, so changes apply to whatever renders with that profile.
            var settings = profile.GetSetting<ColorGrading>();
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            settings.enabled.value = GUILayout.Toggle(settings.enabled.value, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Temperature");
            // Temperature, saturation and contrast use a −100 to 100 slider; post-exposure uses −5
            // to 5.
            settings.temperature.value = GUILayout.HorizontalSlider(settings.temperature.value, -100, 100);
            settings.temperature.value = ParseField(GUILayout.TextField(settings.temperature.value.ToString("#.##")), settings.temperature.value);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Post-exposure (EV)");
            settings.postExposure.value = GUILayout.HorizontalSlider(settings.postExposure.value, -5, 5);
            settings.postExposure.value = ParseField(GUILayout.TextField(settings.postExposure.value.ToString("#.##")), settings.postExposure.value);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Saturation");
            settings.saturation.value = GUILayout.HorizontalSlider(settings.saturation.value, -100, 100);
            settings.saturation.value = ParseField(GUILayout.TextField(settings.saturation.value.ToString("#.##")), settings.saturation.value);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Contrast");
            settings.contrast.value = GUILayout.HorizontalSlider(settings.contrast.value, -100, 100);
            settings.contrast.value = ParseField(GUILayout.TextField(settings.contrast.value.ToString("#.##")), settings.contrast.value);
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        private void PrintScreenSpaceReflection()
        {
            if (GUILayout.Button("Screen Space Reflection"))
                printScreenSpaceReflection = !printScreenSpaceReflection;
            if (!printScreenSpaceReflection) return;

            // This section and the next two expose only the enabled toggle for their effect.
            var settings = profile.GetSetting<ScreenSpaceReflections>();
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            settings.enabled.value = GUILayout.Toggle(settings.enabled.value, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        private void PrintDepthOfField()
        {
            if (GUILayout.Button("Depth Of Field"))
                printDepthOfField = !printDepthOfField;
            if (!printDepthOfField) return;

            var settings = profile.GetSetting<DepthOfField>();
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            settings.enabled.value = GUILayout.Toggle(settings.enabled.value, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        private void PrintMotionBlur()
        {
            if (GUILayout.Button("Motion Blur"))
                printMotionBlur = !printMotionBlur;
            if (!printMotionBlur) return;

            var settings = profile.GetSetting<MotionBlur>();
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            settings.enabled.value = GUILayout.Toggle(settings.enabled.value, "Enabled");
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        private void PrintReflectionIntensity()
        {
            if (GUILayout.Button("Reflection Probe Intensity"))
                printReflections = !printReflections;
            if (!printReflections) return;

            // This section has no box or vertical group; the label, slider, field and Apply button
            // all sit on one horizontal row.
            GUILayout.BeginHorizontal();
            GUILayout.Label("Intensity");
            intensity = GUILayout.HorizontalSlider(intensity, 0f, 2f);
            intensity = ParseField(GUILayout.TextField(intensity.ToString("#.##")), intensity);
            // Apply copies the single pending value to each probe in the cached list. With no
            // probes found, the loop does nothing.
            if (GUILayout.Button("Apply"))
            {
                foreach (var reflection in reflections)
                {
                    reflection.intensity = intensity;
                }
            }

            // Closed after the Apply block so the button shares the row with the slider and field.
            GUILayout.EndHorizontal();
        }

        private void PrintError()
        {
            // Shown in place of the effect list when no volume or profile was found; PrintWindow
            // draws the Refresh button right after it so the lookup can be retried.
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Profile not found!");
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }
    }
}
