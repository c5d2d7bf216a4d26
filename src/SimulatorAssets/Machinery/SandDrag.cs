/*
 * Adds drag to the main vehicle's physics bodies from an intensity level set from outside. Init
 * collects the bodies that carry vehicle physics components, reads the wheels, derives drag per
 * level and enables the component. Update then eases drag toward the target each frame, and resets
 * it to zero while the average vertical tire force is below -2000.
 */
using UnityEngine;
using VehicleDynamics;

public class SandDrag : MonoBehaviour {

    void Start() {
        // The component stays disabled until Init has gathered the vehicle bodies.
        if (_vehicleRawRbs == null)
            this.enabled = false;
    }

    [Tooltip("El ratio de altura del montón que se está empujando respecto a la pala en el que se empezará a aplicar un drag al vehículo")]
    public float pushedSandRatioToStartWorking = 0.1f;
    [Tooltip("El valor de drag que se va a aplicar al vehículo como máximo, debe ser el valor más bajo que permita detener al vehículo")]
    [SerializeField]
    private float maxDrag = 20.0f;

    int _dragIntensity = 0;

    Rigidbody[] _vehicleRawRbs;
    System.Collections.Generic.List<Rigidbody> _vehicleRbs;

    [System.NonSerialized]
    public int maxIntensity;
    float dragValuePerIntensity;
    bool intensityHasChanged;
    bool mustApplyIntensity;
    IWheels _wheels;

    public void Init(IVehicleService vehicleService, int maxDragIntensity) {
        maxIntensity = maxDragIntensity;
        _vehicleRbs = new System.Collections.Generic.List<Rigidbody>();
        _vehicleRawRbs = vehicleService.MainVehicle.Dynamics.VehicleBase.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in _vehicleRawRbs)
            if (rb.GetComponent<VPPIntegration>() != null || rb.GetComponent<VehiclePhysics.VPVehicleJoint>() != null)
                _vehicleRbs.Add(rb);
        _wheels = vehicleService.MainVehicle.Dynamics.Wheels;

        // maxDrag 20 with 4 levels gives 5 drag per level, so level 3 targets 15.
        dragValuePerIntensity = maxDrag / maxDragIntensity;
        this.enabled = true;
    }

    void Update() {
        DragForce();
    }

    float GetWheelsForce() {
        float force = 0f;
        foreach (VehiclePhysics.VehicleBase.WheelState wS in _wheels.WheelStates())
            force += wS.tireForce.y;

        // Averages the vertical tire force over all wheels.
        return force / _wheels.WheelStates().Length;
    }

    public void SetDragIntensity(int intensity) {

        if (_dragIntensity != intensity) {
            _dragIntensity = intensity;
            // Only a changed level marks the drag for reapplication.
            mustApplyIntensity = true;
        }
    }

    void DragForce() {
        // At exactly -2000, neither branch runs.
        if (GetWheelsForce() > -2000 && mustApplyIntensity) {
            foreach (Rigidbody rb in _vehicleRbs) {
                // Moves drag halfway to the target each frame, so from 0 toward 15 it goes 7.5,
                // 11.25 and on. The pending flag clears only once a body's drag equals the target
                // exactly.
                float auxDrag = Mathf.Lerp(rb.drag, dragValuePerIntensity * _dragIntensity, .5f);
                rb.drag = auxDrag;
                rb.angularDrag = auxDrag;
                if (auxDrag == dragValuePerIntensity * _dragIntensity)
                    mustApplyIntensity = false;
            }
        } else if (GetWheelsForce() < -2000) {
            foreach (Rigidbody rb in _vehicleRbs) {
                // The loop stops at the first body already at zero. Otherwise it zeroes the drag
                // and marks the level as pending, so it is reapplied once the force rises above
                // -2000 again.
                if (rb.drag == 0) {
                    break;
                }
                else {
                    rb.drag = 0f;
                    rb.angularDrag = 0f;
                    mustApplyIntensity = true;
                }
            }
        }
    }

    void OnDestroy() {
        if (_vehicleRbs != null) {
            _vehicleRbs.Clear();
            _vehicleRbs = null;
        }
    }
}
