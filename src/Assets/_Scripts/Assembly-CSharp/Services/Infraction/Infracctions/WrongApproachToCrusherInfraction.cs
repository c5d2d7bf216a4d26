/*
 * Fires an infraction when the main vehicle is moving with positive speed right after a mine
 * crusher comes within its perception range. Update runs a small state machine each frame. While
 * nothing is near, it queries perception for MineCrusher entities within approachDistance. On the
 * frame after a detection, it samples speed once and sets hasInfringed. After that it only
 * re-queries until the crusher is lost. hasInfringed feeds a FilteredSignalEdge, and the edge's
 * OnHigh handler raises the event.
 */
namespace TellaDor.Services.Infraction
{
    using Perception;
    using System.Collections.Generic;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    public class WrongApproachToCrusherInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleService vehicleService;
        IVehiclePerceptionController _vehiclePerception;
        #endregion

        #region Components
        IVehicleRigidbody vehicleRigidbody;
        FilteredSignalEdge flankedWrongApproachToCrusher;
        #endregion

        #region Atributtes
        [SerializeField] float approachDistance;
        bool hasApproached;
        bool direccionChecked;
        bool hasInfringed;
        #endregion
        
        #region Vectors
        Vector2 vector = new Vector2(0, 180);
        #endregion

        #region Injections
        [Inject] void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabled until Init supplies the rigidbody, perception controller and signal edge
            // that Update uses.
            enabled = false;
        }
        #endregion

        public override void Init()
        {
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;

            flankedWrongApproachToCrusher = new FilteredSignalEdge(0.1f, 0.1f);
            flankedWrongApproachToCrusher.OnHigh += OnflankedWrongApproachToCrusherDetected;

            enabled = true;

            _initialized = true;
        }

        void OnflankedWrongApproachToCrusherDetected()
        {
            FireInfractionEvent();
        }

        void ApproachedForward()
        {
            // Resetting direccionChecked and hasInfringed only in this branch means a flagged
            // infringement lasts until the frame after the crusher is lost.
            if (!hasApproached)
            {
                hasApproached = _vehiclePerception.HasEntitiesOfTypesAround(
                    new List<Tags>() { Tags.MineCrusher },
                    vector,
                    approachDistance,
                    approachDistance,
                    0.0f);
                direccionChecked = false;
                hasInfringed = false;
            }
            else if (hasApproached && !direccionChecked)
            {
                direccionChecked = true;
                // Speed is sampled once per approach: zero or negative speed counts as compliant,
                // and later speed changes are ignored until a new detection.
                if (vehicleRigidbody.SpeedInMeterPerSecond() > 0.0f)
                {
                    hasInfringed = true;
                }
                else
                {
                    hasInfringed = false;
                }
                
            }
            else if (hasApproached && direccionChecked)
            {
                // Example: a detection on frame 1 and a speed of 2 m/s on frame 2 set
                // hasInfringed. If the crusher is lost on frame 9, hasInfringed stays true until
                // frame 10 clears it.
                hasApproached = _vehiclePerception.HasEntitiesOfTypesAround(
                    new List<Tags>() { Tags.MineCrusher },
                    vector,
                    approachDistance,
                    approachDistance,
                    0.0f);
            }
        }

        void Update()
        {
            if (!_initialized)
                return;

            ApproachedForward();
            flankedWrongApproachToCrusher.Update(hasInfringed);
        }

        public override bool IsInfringing()
        {
            return (flankedWrongApproachToCrusher != null) && flankedWrongApproachToCrusher.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
                flankedWrongApproachToCrusher.OnHigh -= OnflankedWrongApproachToCrusherDetected;
            base.Dispose();
        }
    }
}
