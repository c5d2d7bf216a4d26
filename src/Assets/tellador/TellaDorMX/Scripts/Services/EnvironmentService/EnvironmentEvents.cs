using System;
using UnityEngine;

// The project's scene environment events: objects of the scenery's environment-events prefab that switch an effect
// on or off (a dust cloud, the snow of the deformable surface) and say so to whoever listens.
namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentEvent
    {
        bool IsEnabled { get; }
        event Action<IEnvironmentEvent, bool> OnEnvEvent;
    }

    // Snow thickness on the deformable ground, in centimetres.
    public enum ThicknessSnowMode { Snow0, Snow15, Snow30, Snow40 }

    public abstract class EnvironmentEvent : MonoBehaviour, IEnvironmentEvent
    {
        public bool IsEnabled { get; private set; }
        public event Action<IEnvironmentEvent, bool> OnEnvEvent;

        public void SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            OnEnvEvent?.Invoke(this, enabled);
        }
    }

    // A dust cloud raised on the scenery (the instructor can switch it on); its particles follow the event state.
    public class DustCloudEnvironment : EnvironmentEvent
    {
        private void OnEnable()
        {
            OnEnvEvent += ToggleParticles;
        }

        private void OnDisable()
        {
            OnEnvEvent -= ToggleParticles;
        }

        private void ToggleParticles(IEnvironmentEvent environmentEvent, bool enabled)
        {
            foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
                particles.gameObject.SetActive(enabled);
        }
    }

    // The deformable snow surface: its snow thickness, whether ploughs deform it, and the extra camera it renders the
    // deformation with; ready once that camera is set up.
    public class DeformableSurfaceEnvironment : EnvironmentEvent
    {
        [SerializeField] private ThicknessSnowMode thicknessSnowDefault = ThicknessSnowMode.Snow0;
        [SerializeField] private bool enableDeformation = true;
        [SerializeField] private Camera additionalCamera;

        public event Action OnDSReady;

        public ThicknessSnowMode ThicknessSnowDefault { get { return thicknessSnowDefault; } }
        public bool EnableDeformation { get { return enableDeformation; } }
        public Camera AdditionalCamera { get { return additionalCamera; } }

        public void SetThicknessSnow(ThicknessSnowMode thickness)
        {
            thicknessSnowDefault = thickness;
            SetEnabled(thickness != ThicknessSnowMode.Snow0);
        }

        private void Start()
        {
            OnDSReady?.Invoke();
        }
    }
}
