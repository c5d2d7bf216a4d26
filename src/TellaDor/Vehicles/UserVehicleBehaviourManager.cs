/*
 * Runs the vehicle's behaviour lifecycle: each method forwards one stage to every behaviour in the
 * serialized Container, in list order. InitMyself must come first, because it calls
 * container.Init, which builds the list that the other stages iterate. The manager passes itself
 * as the IContainer to InitWithDependencies, so a behaviour's type lookups search every behaviour
 * in the container.
 */
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Vehicles
{
    public class UserVehicleBehaviourManager : MonoBehaviour, IContainer
    {
        [SerializeField]
        private Container container;

        public void Instantiate(Transform parent, VehicleFactory.VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory)
        {
            container.ForAll(behaviour => behaviour.Instantiate(parent, vehicleFactory, frontUserVehicle, frontFactory));
        }

        public void InitMyself()
        {
            container.Init();
            container.ForAll(behaviour => behaviour.InitMyself());
        }

        public void InitWithDependencies()
        {
            // Lookups made here can find behaviours later in the list, but at this point only
            // InitMyself has run on them.
            container.ForAll(behaviour => behaviour.InitWithDependencies(this));
        }

        public void ApplySerializedSettings()
        {
            container.ForAll(behaviour => behaviour.ApplySerializedSettings());
        }

        public void ApplyParsedSettings()
        {
            container.ForAll(behaviour => behaviour.ApplyParsedSettings());
        }

        public void OnUpdate()
        {
            foreach (var behaviour in container)
            {
                behaviour.OnUpdate();
            }
        }

        public void OnFixedUpdate()
        {
            foreach (var behaviour in container)
            {
                behaviour.OnFixedUpdate();
            }
        }

        public T GetVehicleComponent<T>() where T : class
        {
            return container.GetVehicleComponent<T>();
        }

        public T[] GetVehicleComponents<T>() where T : class
        {
            return container.GetVehicleComponents<T>();
        }
    }
}
