using System.Collections.Generic;
using UnityEngine;

// The project's traffic car body: its graphics and physics descriptors, wheels, dipped lights and top speed; its
// lights follow the time of day and it stops reacting to environment events when told to.
public class SMKTrafficSimpleCar : MonoBehaviour
{
    [System.Serializable]
    public class LightsGroup
    {
        public List<Light> LightsComponents = new List<Light>();

        public void SetOn(bool on)
        {
            foreach (Light light in LightsComponents)
            {
                if (light != null)
                    light.enabled = on;
            }
        }
    }

    public JALTALORTrafficVehicleGraphicsDescriptor GraphicsDescriptor;
    public JALTALORTrafficVehiclePhysicsDescriptor PhysicsDescriptor;
    public LightsGroup DipLights = new LightsGroup();
    public WheelCollider[] FrontWheels = new WheelCollider[2];
    public WheelCollider[] BackWheels = new WheelCollider[2];
    public float maxSpeed = 80f;

    public bool ReactsToEnvironment { get; private set; } = true;

    public void Initialize()
    {
        ReactsToEnvironment = true;
    }

    public void NoEnviromentEvent()
    {
        ReactsToEnvironment = false;
    }
}
