/*
 * Wraps a PlateCreator built from a 3D model's descriptor and, on Create, builds the plate's game
 * objects in simulation mode. Its update hooks do nothing.
 */
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Vehicles
{
    public class PlateController: IUserVehicleBehaviourDeprecated
    {
        private PlateCreator creator;

        public PlateController(GameObject model3D)
        {
            creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(model3D);
        }

        public void Create()
        {
            // When the creator is null, only an error is logged and no objects are built.
            if(ObjectUtil.IsNotNull(creator))
                creator.CreateGOs(Mode.Simulation);
            else
                Debug.LogError("PlateController is null");
        }

        public void OnFixedUpdate()
        {
           
        }

        public void Update()
        {
            
        }
    }
}
