/*
 * Owns a vehicle's cargo component: it picks a Cargo subclass from the configured cargo type, adds
 * it to the same GameObject, and forwards load, position and viscosity commands to it. When the
 * vehicle is attached, its rigidbody mass is taken as the tare. The cargo is built then if
 * createWhenVehicleReady is set, or later whenever settings are applied. Most setters return early
 * when settings.hasCargo is false, but the read-only queries and EmptySuddenly use the cargo
 * directly and need it to exist. Load-change events raised by the cargo are re-raised through
 * OnLoadChanged.
 */
using UnityEngine;
using VehicleDynamics;

namespace VehicleDynamics {
    [DisallowMultipleComponent]
    public class CargoManager : MonoBehaviour, ICargo, IVehiclePhysicsReliant, ISerializedSettingsReceiver {
        
        private Cargo cargo;
        private VehiclePhysics.VehicleBase vehicle;
        private Rigidbody vehicleRb;
        
        /// <summary>
        /// Rigidbody mass captured in SetVehiclePhysics and treated as the weight of the vehicle
        /// without load.
        /// </summary>
        private float tare = 0;
        /// <summary>
        /// Last requested load fraction; CreateCargo reapplies it, so a rebuilt cargo keeps the
        /// previous load.
        /// </summary>
        private float percentage = 0;
        
        public bool createWhenVehicleReady = false;
        
        public Cargo.Settings settings;

        private System.Collections.Generic.Dictionary<Cargo.Type, System.Type> typeToComponent;
        
        public Cargo.Type Type { get { return cargo.CargoType; } }

        public event System.Action OnLoadChanged;

        public float Tare {
            get { return tare; }
        }

        public float WholeWeight {
            // Zero until a vehicle is attached; for example, a tare of 2000 with a cargo mass of
            // 500 gives 2500.
            get { return vehicleRb != null ? tare + LoadWeight : 0; }
        }

        public float LoadWeight {
            get { return cargo != null ? cargo.Mass : 0; }
        }

        public float LoadPercentage {
            get { return percentage; }
        }

        public Cargo.LoadPosition LateralPosition {
            get { return cargo != null ? cargo.LateralPosition : Cargo.LoadPosition.Middle; }
        }

        public Cargo.LoadPosition VerticalPosition {
            get { return cargo != null ? cargo.VerticalPosition : Cargo.LoadPosition.Middle; }
        }

        public Cargo.LoadPosition LongitudinalPosition {
            get { return cargo != null ? cargo.LongitudinalPosition : Cargo.LoadPosition.Middle; }
        }
        
        /// <summary>
        /// Like Type, Payload, IsLoadChanging and the fill queries below, this reads cargo without
        /// a null check, so a cargo must already have been created.
        /// </summary>
        public Cargo.ViscosityMode Viscosity { get { return cargo.Viscosity; } }

        public float Payload {
            get { return cargo.Payload; }
        }
        
        public bool IsLoadChanging { get { return cargo.IsLoadChanging; } }
        
        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v) {
            vehicle = v;
            vehicleRb = vehicle.cachedRigidbody;
            tare = vehicleRb.mass;

            if (createWhenVehicleReady) CreateCargo();
        }

        // ----------------------------------------------------------------------
        // CargoManager Implementation
        // ----------------------------------------------------------------------
        
        private void CreateCargo() {
            if (!settings.hasCargo) return;

            InitTypeToComponentDictionary();
            
            cargo = AddOrGetComponentAndDestroyOther(settings.type);
            
            cargo.Init();
            cargo.ApplySettings(settings);
            cargo.OnLoadChanged += OnCargoLoadChanged;
            
            // Starts the cargo at the stored percentage with all three positions centred.
            SetLoad(percentage, Cargo.LoadPosition.Middle, Cargo.LoadPosition.Middle, Cargo.LoadPosition.Middle);
        }
        
        private void InitTypeToComponentDictionary() {
            typeToComponent = new System.Collections.Generic.Dictionary<Cargo.Type, System.Type> {
                {Cargo.Type.Vehicle, typeof(VehicleCargo)},
                {Cargo.Type.Liquid, typeof(LiquidCargo)},
                {Cargo.Type.Bucket, typeof(SolidCargo)}
            };
        }

        /// <summary>
        /// Add a cargo component of the specified type, it will automatically remove
        /// the current cargo if it is of a different type.
        /// </summary>
        private Cargo AddOrGetComponentAndDestroyOther(Cargo.Type cargoType) {
            var componentType = typeToComponent[cargoType];

            // An existing cargo of the same type is reused, so applying settings again
            // reconfigures it instead of replacing it.
            var oldCargo = GetComponent<Cargo>();
            if (oldCargo != null) {
                if (oldCargo.CargoType == cargoType) {
                    return oldCargo;
                }
                else {
                    // Destroy takes effect only after the current update loop, so the old
                    // component is disabled first to stop it running in the meantime.
                    oldCargo.enabled = false;
                    Destroy(oldCargo);   
                }
            }
            
            var newCargo = gameObject.AddComponent(componentType) as Cargo;
            return newCargo;
        }

        private void ApplySettings(Cargo.Settings s) {
            settings = s;
            CreateCargo();
        }

        public void ApplySettings(ISerializedSettings s) {
            ApplySettings(s.CargoSettings);
        }

        /// <summary>
        /// Updates the existing cargo without creating or swapping it, so a cargo must already be
        /// built and the cargo type cannot change here.
        /// </summary>
        public void Reconfigure(Cargo.Settings s) {
            settings = s;
            cargo.ApplySettings(settings);
        }

        /// <summary>
        /// Unlike SetLoadPercentage, this passes the value on without clamping.
        /// </summary>
        public void SetLoad(float percentage, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical,
            Cargo.LoadPosition longitudinal) {
            if (!settings.hasCargo) return;

            this.percentage = percentage;
            cargo.SetLoad(percentage, lateral, vertical, longitudinal);
        }

        public void SetLoadPercentage(float percentage) {
            if (!settings.hasCargo) return;

            // Clamping keeps IncreaseLoadPercentage in range: at 0.8, a delta of 0.5 gives 1.3,
            // which is stored and sent as 1.
            percentage = Mathf.Clamp01(percentage);
            this.percentage = percentage;
            cargo.SetFillLevel(percentage);
        }

        public void EmptySuddenly() {
            cargo.EmptySuddenly();
        }

        public void IncreaseLoadPercentage(float delta) {
            SetLoadPercentage(percentage + delta);
        }

        public void SetLateralPosition(Cargo.LoadPosition newPos) {
            if (!settings.hasCargo) return;
            
            cargo.SetLateralPosition(newPos);
        }

        public void SetViscosity(Cargo.ViscosityMode viscosity) {
            if (!settings.hasCargo) return;
            
            cargo.SetViscosity(viscosity);
        }

        public void Reposition(Vector3 position, Quaternion rotation) {
            if (!settings.hasCargo) return;
            
            cargo.Reposition(position, rotation);
        }

        public void SetVerticalPosition(Cargo.LoadPosition newPos) {
            if (!settings.hasCargo) return;

            cargo.SetVerticalPosition(newPos);
        }

        public void SetLongitudinalPosition(Cargo.LoadPosition newPos) {
            if (!settings.hasCargo) return;

              cargo.SetLongitudinalPosition(newPos);
        }

        public bool IsFull() {
            return cargo.IsFull();
        }

        public bool IsEmpty() {
            return cargo.IsEmpty();
        }

        public float FillLevel() {
            return cargo.GetFillLevel();
        }

        private void OnCargoLoadChanged() {
            if (OnLoadChanged != null) OnLoadChanged();
        }

        /// <summary>
        /// Unsubscribes so the cargo no longer holds a reference to this destroyed manager's
        /// handler.
        /// </summary>
        private void OnDestroy() {
            if(cargo != null) { 
                cargo.OnLoadChanged -= OnCargoLoadChanged;
            }
        }
    }
}
