/*
 * While the lift/turtle button is held, swaps the engine's idle torque, peak torque, peak RPM and
 * max RPM to serialized turtle values, and restores them on release. Start needs a
 * VPVehicleController on the same GameObject. It caches the normal values and then subscribes both
 * handlers. FinalizeInScene removes the subscriptions.
 */
using UnityEngine;
using VehiclePhysics;
using Zenject;
using TellaDor.Services;

public class LiftTurtleMode : MonoBehaviour {

    private float normalTorque;
    [SerializeField]
    private float turtleTorque;
    private float normalPeakTorque;
    [SerializeField]
    private float turtlePeakTorque;
    private float normalPeakRPM;
    [SerializeField]
    private float turtlePeakRPM;
    private float normalMaxRPM;
    [SerializeField]
    private float turtleMaxRPM;

    private VPVehicleController m_vehicle;

    [Inject]
    private IInputService inputService;

    void Start()
    {

        m_vehicle = GetComponent<VPVehicleController>();
        // Normal values are captured once here, so engine changes made elsewhere after Start are
        // overwritten on every release.
        normalTorque = m_vehicle.engine.idleRpmTorque;
        normalPeakTorque = m_vehicle.engine.peakRpmTorque;
        normalPeakRPM = m_vehicle.engine.peakRpm;
        normalMaxRPM = m_vehicle.engine.maxRpm;

        // Without an injected input service, no subscription happens and turtle mode never
        // activates.
        if (ObjectUtil.IsNotNull(inputService))
        {
            inputService.SubscribeButtonPressed(TurtleActive, (int)VehicleControl.MainControls.LiftTurtleMode);
            inputService.SubscribeButtonReleased(TurtleInactive, (int)VehicleControl.MainControls.LiftTurtleMode);
        }
    }
    private void TurtleActive(InputEventData obj)
    {

        // All four values are swapped together, and the event data is ignored.
        m_vehicle.engine.idleRpmTorque = turtleTorque;
        m_vehicle.engine.peakRpmTorque = turtlePeakTorque;
        m_vehicle.engine.peakRpm = turtlePeakRPM;
        m_vehicle.engine.maxRpm = turtleMaxRPM;
    }

    private void TurtleInactive(InputEventData obj)
    {

        // Restores exactly the four values cached in Start.
        m_vehicle.engine.idleRpmTorque = normalTorque;
        m_vehicle.engine.peakRpmTorque = normalPeakTorque;
        m_vehicle.engine.peakRpm = normalPeakRPM;
        m_vehicle.engine.maxRpm = normalMaxRPM;
    }

    public void FinalizeInScene()
    {
        inputService.UnsubscribeButtonPressed(TurtleActive, (int)VehicleControl.MainControls.LiftTurtleMode);
        inputService.UnsubscribeButtonReleased(TurtleInactive, (int)VehicleControl.MainControls.LiftTurtleMode);
    }

}
