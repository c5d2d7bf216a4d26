using UnityEngine;

// The project's set of scene lights switched together (street lamps, building lights): on at night, off by day.
namespace TellaDor.Services.EnvironmentService
{
    public class LightSetController : MonoBehaviour
    {
        public void TurnOn()
        {
            SetLights(true);
        }

        public void TurnOff()
        {
            SetLights(false);
        }

        private void SetLights(bool on)
        {
            foreach (Light light in GetComponentsInChildren<Light>(true))
                light.enabled = on;
        }
    }
}
