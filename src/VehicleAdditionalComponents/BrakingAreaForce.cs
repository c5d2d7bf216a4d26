using Perception;
using UnityEngine;
using VehicleDynamics;

/// <summary>
/// Clase responsable por aplicar una fuerza que simula un freno en area de emergencia.
/// Se van a dar estas condiciones cuando el controlador de percepcion asiga un area de
/// frenado de emergencia.
/// </summary>
public class BrakingAreaForce : MonoBehaviour
{
    public float initForceFactor = 0.1f;
    public float maxForceFactor = 7.5f;
    public float timeIncrementFactor = 0.5f;

    private float _currentForceFactor;
    private bool _brakingForce;
    private IVehiclePerceptionController _perceptionController;
    private IVehicle _vehicle;

    public void Init(IVehiclePerceptionController perceptionController, IVehicle vehicle)
    {
        _perceptionController = perceptionController;
        _vehicle = vehicle;

        SubscribeToPerception();
    }

    private void SubscribeToPerception()
    {
        if (ObjectUtil.IsNotNull(_perceptionController))
            _perceptionController.OnEmergencyArea += OnEmergencyArea;
    }

    private void OnEmergencyArea(bool obj)
    {
        _currentForceFactor = initForceFactor;
        _brakingForce = obj;
    }

    private void UnsubscribeToPerception()
    {
        if (ObjectUtil.IsNotNull(_perceptionController))
            _perceptionController.OnEmergencyArea -= OnEmergencyArea;
    }

    private void FixedUpdate()
    {
        CalculateBrakingAreaForce();
    }

    /// <summary>
    /// La fuerza del area de freno se interrumpe cuando el vehiculo es desactivado.
    /// </summary>
    /// <remarks>
    ///Este caso se produce cuando
    ///pasamos a un vehiculo sin esta caracteristica. El caso mas concreto es cuando
    ///estamos con este tipo de vehiculo en un area de freno y pasamos a la interior.
    /// </remarks>
    private void OnDisable()
    {
        _brakingForce = false;
    }

    private void OnDestroy()
    {
        UnsubscribeToPerception();
    }

    /// <summary>
    /// Calculamos una fuerza que es practicamente nula al comienzo pero que va aumentando rapida
    /// y exponencialmente por si solo nunca detiene el vehiculo pero si lo va desacelerando cuando llevamos
    /// un tiempo parado.
    /// El resultado final es que cuando el vehiculo de pegar el frenazo tarda entre 2-3 segundos en parar.
    /// </summary>
    private void CalculateBrakingAreaForce()
    {
        if (!_brakingForce)
            return;

        var speed = _vehicle.VehicleRigidbody.SpeedInKilometersPerHour();
        var mass = _vehicle.VehicleBase.cachedRigidbody.mass;
        var factor = Mathf.Min(1, timeIncrementFactor * Time.deltaTime);

        _currentForceFactor = (1 - factor) * _currentForceFactor + factor * maxForceFactor;

        var force = _currentForceFactor * speed * speed * mass;

        var direction = speed > 0 ? Vector3.back : Vector3.forward;

        _vehicle.VehicleBase.cachedRigidbody.AddRelativeForce(direction * force);
    }
}
