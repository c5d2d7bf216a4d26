/*
 * Implements liquid cargo by adding a VPLiquidCargo component and driving its fill level, tank
 * size, maximum mass and viscosity factor. Fill changes are tweened with DOTween over
 * LOAD_CHANGING_TIME. IsLoadChanging is set while the tween updates, and is cleared with a
 * load-changed event when it completes. Init must run before the other members, since it creates
 * the component and the viscosity table.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public class LiquidCargo : Cargo {

        [SerializeField]
        private ViscosityMode viscosityMode;

        private VPLiquidCargo vpLiquidCargo;
        private Dictionary<ViscosityMode, float> viscosity;
        
        private Rigidbody rb;

        private Rigidbody Rb {
            get {
                if(rb == null) rb = GetComponent<Rigidbody>();
                return rb;
            }
        }
        
        private Tween fillTween;

        public override Type CargoType {
            get { return Type.Liquid; }
        }

        public override float Payload {
            get { return vpLiquidCargo.maxCargoMass; }
        }

        public override float SetPayload {
            set { vpLiquidCargo.maxCargoMass = value; }
        }

        public override float Mass {
            // Fill level is a fraction of Payload: a fill of 0.25 with a payload of 8000 gives
            // 2000.
            get { return vpLiquidCargo.fillLevel * Payload; }
        }

        public override ViscosityMode Viscosity {
            get { return viscosityMode; }
        }

        public override void Init() {
            vpLiquidCargo = gameObject.AddComponent<VPLiquidCargo>();
            viscosity = new Dictionary<ViscosityMode, float> {
                { ViscosityMode.Low, 100 },
                { ViscosityMode.Medium, 200 },
                { ViscosityMode.High, 400 }
            };
            // Initially empty
            vpLiquidCargo.fillLevel = 0;
        }

        public override void Reposition(Vector3 position, Quaternion rotation) {
            ResetRigidbody();
        }

        private void ResetRigidbody() {        
            var r = Rb;
            if (r == null) return;

            // Velocity-change impulses equal to the negated velocities bring linear and angular
            // motion to zero at once.
            r.AddForce(-r.velocity, ForceMode.VelocityChange);
            r.AddTorque(-r.angularVelocity, ForceMode.VelocityChange);
        }

        public override void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal) {
            SetFillLevel(fillLevel);
        }

        public override void SetFillLevel(float newFillLevel) {
            // Killing the old tween leaves a single fill animation running; the new one starts
            // from the current level, which may be partway through a change.
            if (fillTween != null) fillTween.Kill();
            fillTween = DOTween.To(() => GetFillLevel(), (x) => vpLiquidCargo.fillLevel = x, newFillLevel, LOAD_CHANGING_TIME)
                .OnUpdate(OnUpdateChangingLoad)
                .OnComplete(OnCompleteChangingLoad);
        }

        /// <summary>
        /// Sets the level to zero directly, with no tween and no load-changed event.
        /// </summary>
        public override void EmptySuddenly() {
            if (fillTween != null) fillTween.Kill();
            vpLiquidCargo.fillLevel = 0;
        }

        private void OnUpdateChangingLoad() {
            IsLoadChanging = true;
        }
        
        private void OnCompleteChangingLoad() {
            IsLoadChanging = false;
            FireOnLoadChanged();
        }

        public override float GetFillLevel() {
            return vpLiquidCargo.fillLevel;
        }

        public void SetMass(float m) {
            // Fill Level is defined in the interval [0, 1] 
            var newFillLevel = Mathf.InverseLerp(0f, Payload, m);

            // InverseLerp clamps its result: with a payload of 8000, a mass of 2000 gives 0.25, a
            // mass of 10000 gives 1, and a zero payload gives 0.
            SetFillLevel(newFillLevel);
        }

        public override void ApplySettings(Settings settings) {
            vpLiquidCargo.localPosition = settings.middle;
            // Each tank dimension is the span of its min/max range; for example, a width of (-1,
            // 1) gives 2.
            vpLiquidCargo.tankerSize.x = settings.width.y - settings.width.x;
            vpLiquidCargo.tankerSize.y = settings.height.y - settings.height.x;
            vpLiquidCargo.tankerSize.z = settings.length.y - settings.length.x;
            vpLiquidCargo.maxCargoMass = settings.payload;
        }

        public override void SetViscosity(ViscosityMode vM) {
            viscosityMode = vM;
            // Looks up 100, 200 or 400 for Low, Medium or High; a mode with no key in the table
            // throws KeyNotFoundException.
            var v = viscosity[viscosityMode];
            vpLiquidCargo.viscosityFactor = v;
        }

        public override Rigidbody CargoBody
        {
            get
            {
                return Rb;
            }
        }
    }
}
