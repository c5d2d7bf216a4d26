/*
 * Builds a traffic vehicle or pedestrian GameObject from a piece collection and hands the result
 * to a caller-supplied callback. Create stores the callback and starts loading the collection's
 * pieces. Once all pieces have loaded, OnVehicleLoaded instantiates root, physics and graphics
 * objects and parents the latter two under the root. It then either wires car descriptors and
 * wheels or spawns a pedestrian. The callback lives in one field, so each Create replaces the
 * callback that any later completion will call.
 */
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

public class TrafficVehicleFactory : VehicleFactory.BaseTrafficVehicleFactory
{
    private IGameObjectCreationService _gameObjectCreationService;
    /// <summary>
    /// A single slot shared by all requests. It is read only when a build completes, not captured
    /// per call.
    /// </summary>
    private Action<GameObject> _onVehicleCreatedAction;

    public TrafficVehicleFactory(IGameObjectCreationService gameObjectCreationService, DiContainer container) : base(container)
    {
        this._gameObjectCreationService = gameObjectCreationService;
    }

    public void Create(TrafficVehiclePieceCollection vehiclePieceCollection, Action<GameObject> onvehiclecreatedAction)
    {
        _onVehicleCreatedAction = onvehiclecreatedAction;
        // The build continues in OnVehicleLoaded once the collection reports that every piece has
        // loaded.
        vehiclePieceCollection.Setup(this._gameObjectCreationService, OnVehicleLoaded);
    }

    /// <summary>
    /// Links the root's car and AI components to the descriptors on the physics and graphics
    /// children, then reports the root. Every GetComponent result except the wheel pivot descriptor
    /// is used without a check, so those components must exist.
    /// </summary>
    private void ResolveDescriptors(GameObject root, GameObject physics, GameObject graphics)
    {
        var carapplication = root.GetComponent<SMKTrafficSimpleCar>();
        var AI = root.GetComponent<SMKTrafficAI>();
        var physicsdescriptor = physics.GetComponent<JALTALORTrafficVehiclePhysicsDescriptor>();
        var graphicsdescriptor= graphics.GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
        var wheelpivotdescriptor = graphics.GetComponent<WheelsPivotDescriptor>();

        carapplication.GraphicsDescriptor = graphicsdescriptor;
        carapplication.PhysicsDescriptor = physicsdescriptor;

        // Cleared first so that only this vehicle's dip-light clone, if there is one, stays in the
        // list.
        carapplication.DipLights.LightsComponents.Clear();
        if (graphicsdescriptor.DipLightClone != null)
        {
            carapplication.DipLights.LightsComponents.Add(graphicsdescriptor.DipLightClone);
        }
        
        // Writes by index into the existing FrontWheels and frontWheels collections, so both must
        // already have at least as many slots as the physics descriptor has front wheels. For
        // example, 2 physics wheels need indices 0 and 1.
        for (int i = 0; i < physicsdescriptor.FrontWheels.Count; i++)
        {
            carapplication.FrontWheels[i] = physicsdescriptor.FrontWheels[i];
            AI.frontWheels[i] = physicsdescriptor.FrontWheels[i].transform;
            // With no pivot descriptor, or with fewer pivots than physics wheels, the wheel gets
            // no visual transform and a warning is logged on that iteration.
            if (ObjectUtil.IsNull(wheelpivotdescriptor))
            {
                Debug.LogWarning(graphicsdescriptor.gameObject.name + $" Vehiculo antiguo");
            }
            else if (i >= wheelpivotdescriptor.FrontWheels.Count)
            {
                Debug.LogWarning(
                    $"{wheelpivotdescriptor.gameObject.name} La rueda {i} front del vehiculo de trafico no estan asignadas, por lo que no se van a mover.");
            }
            else if (wheelpivotdescriptor.FrontWheels != null)
                physicsdescriptor.FrontWheels[i].GetComponent<SMKTrafficSimpleCar_Wheel>().VisualWheelTransform = wheelpivotdescriptor.FrontWheels[i];
            
        }

        // Works like the front loop, except that back wheels are not passed to the AI component.
        for (int i = 0; i < physicsdescriptor.BackWheels.Count; i++)
        {
            carapplication.BackWheels[i] = physicsdescriptor.BackWheels[i];
            if (ObjectUtil.IsNull(wheelpivotdescriptor))
            {
                Debug.LogWarning(graphicsdescriptor.gameObject.name + $" Vehiculo antiguo");
            }
            else if (i >= wheelpivotdescriptor.BackWheels.Count)
            {
                Debug.LogWarning(
                    $"{wheelpivotdescriptor.gameObject.name} La rueda {i} back del vehiculo de trafico no estan asignadas, por lo que no se van a mover.");
            }
            else if (wheelpivotdescriptor.BackWheels != null)
                physicsdescriptor.BackWheels[i].GetComponent<SMKTrafficSimpleCar_Wheel>().VisualWheelTransform = wheelpivotdescriptor.BackWheels[i];
        }
        // Cars report completion right here, while pedestrians report later through
        // OnPedestrianEndSpawn.
        OnVehicleCreatedCallback(root);
    }

    private void ResolvePedestriansDescriptors(GameObject root, GameObject physics, GameObject graphics)
    {
        var graphicsdescriptor = graphics.GetComponent<JALTALORTrafficPedestrianGraphicsDescriptor>();

        // With no pedestrian graphics descriptor, nothing is spawned and the creation callback
        // never fires for this request.
        if (graphicsdescriptor != null)
        {
            graphicsdescriptor.CreateRandomPedestrian(OnPedestrianEndSpawn);
        }
    }
    private void OnPedestrianEndSpawn(GameObject pedestrian)
    {
        // Reports the topmost ancestor of the spawned pedestrian rather than the pedestrian object
        // itself.
        OnVehicleCreatedCallback(pedestrian.transform.root.gameObject);
    }

    private void OnVehicleLoaded(TrafficVehiclePieceCollection vehicle)
    {
        // Assigned to the inherited field before the three Instantiate calls below.
        this.vehicle = vehicle;
        //Instantiate Root
        GameObject root = InstantiateRoot();
        //Instantiate Physics
        GameObject physics = InstantiatePhysics();
        //Instantiate Graphics
        GameObject graphics = InstantiateGraphics();

        // Both pieces are parented to the root with zero local position and rotation, so they sit
        // exactly on the root's pose.
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(root.transform, physics.transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(root.transform, graphics.transform);

        // The Pedestrian Id takes the pedestrian path, and every other Id is built as a car.
        if (vehicle.Id != VehicleFactory.TrafficVehicleInfo.Id.Pedestrian)
            ResolveDescriptors(root, physics, graphics);
        else
            ResolvePedestriansDescriptors(root, physics, graphics);
    }

    private void OnVehicleCreatedCallback(GameObject root)
    {
        if (_onVehicleCreatedAction != null)
        {
            _onVehicleCreatedAction(root);
        }
    }
}
