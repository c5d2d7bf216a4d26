// Stand-in for Unity's post-processing package (UnityEngine.Rendering.PostProcessing): layers, volumes, profiles
// and effect settings, all holding what is set on them. No image is processed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    // A setting that can be overridden by a volume.
    public class ParameterOverride<T>
    {
        public T value;
        public bool overrideState;

        public ParameterOverride() { }
        public ParameterOverride(T value) { this.value = value; }

        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    public sealed class BoolParameter : ParameterOverride<bool> { }
    public sealed class FloatParameter : ParameterOverride<float> { }

    // An effect's settings in a profile.
    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { value = true };
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
        public FloatParameter thicknessModifier = new FloatParameter { value = 1f };
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
        public FloatParameter threshold = new FloatParameter { value = 1f };
    }

    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter temperature = new FloatParameter();
        public FloatParameter postExposure = new FloatParameter();
        public FloatParameter saturation = new FloatParameter();
        public FloatParameter contrast = new FloatParameter();
    }

    public sealed class ScreenSpaceReflections : PostProcessEffectSettings { }
    public sealed class DepthOfField : PostProcessEffectSettings { }
    public sealed class MotionBlur : PostProcessEffectSettings { }

    // A set of effect settings, one per kind.
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
                if (s is T t) return t;
            return null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        private PostProcessProfile own;

        // Reading .profile gives the volume its own copy of the shared profile, as in Unity.
        public PostProcessProfile profile
        {
            get
            {
                if (own == null)
                {
                    own = new PostProcessProfile();
                    if (sharedProfile != null) own.settings.AddRange(sharedProfile.settings);
                }
                return own;
            }
            set => own = value;
        }
    }

    [Serializable]
    public sealed class FastApproximateAntialiasing
    {
        public bool fastMode;
        public bool keepAlpha;
    }

    [Serializable]
    public sealed class SubpixelMorphologicalAntialiasing
    {
        public enum Quality { Low, Medium, High }

        public Quality quality = Quality.High;
    }

    [Serializable]
    public sealed class TemporalAntialiasing
    {
        public float jitterSpread = 0.75f;
        public float sharpness = 0.25f;
        public float stationaryBlending = 0.95f;
        public float motionBlending = 0.85f;
    }

    // The camera side: which antialiasing runs, and its settings.
    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }

        public Antialiasing antialiasingMode;
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
    }
}
