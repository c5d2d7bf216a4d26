/*
 * Drives a vehicle's cruise control and speed limiter from driver commands. It keeps a mode (None,
 * SpeedLimiter, CruiseControl) and a status (Deactive, Preselected, Active) and mirrors them onto
 * the VPVehicleController's speedControl flags. SetVehiclePhysics must run first; until it does,
 * Update does nothing. Preselect cycles through the enabled modes, one of the ActiveAndSet methods
 * then arms the preselected mode with a speed, and the Increase/Decrease methods adjust the stored
 * target. Every mode or status change goes through SetModeAndStatus, which raises the change
 * events and sets the controller flags, while SetOtherSystemsInput feeds pedal state in to raise
 * the over-limit warning or cancel cruise control.
 */
using UnityEngine;
using VehiclePhysics;
using System;

namespace VehicleDynamics
{
    /// DESIGN CONSIDERATIONS
    //
    // First of all we need to know if we need Speed control Device on certain vehicle.
    // Not all vehicles have it, and the thing is that the shape (hardware) is not the same
    // on every vehicle.
    // 1) Regarding the hardware, we need to provide with a generic way for interacting with it.
    // 2) Once we have the generic way for interacting with it, there must be a determined behaviour,
    // this is, the internal logic that determine how it works.
    // 2) According to this we have 2 basic actions for the device. To enable(active) or disable(inactive).
    // To enable and disable the device we need to know how much speed we need to be constrained, so we need 
    // to known that value.
    // 4) This will be the main loop. Only prepared for being Enabled or disabled.
    // 5) In Cruise Control, the Cruise speed is memorized
    // 
    //
    // If we summarize the idea we need to detach:
    // - The component, for interacting with the Speed Control Component available in that vehicle (hardware)
    // - The behaviour of speed control device (logic).

    public class SpeedControlDevice : MonoBehaviour, ISpeedControlDevice, IVehiclePhysicsReliant
    {
        public enum Mode { CruiseControl, SpeedLimiter, None }
        public enum Status { Deactive, Preselected, Active }

        public Mode CurrentMode
        {
            get; private set;
        }

        public bool IsCruiseControlEnabled
        {
            get; private set;
        }

        public bool IsSpeedLimiterEnabled
        {
            get; private set;
        }

        public Status CurrentStatus
        {
            get;
            private set;
        }        

        public bool IsPreselected {get { return CurrentStatus == Status.Preselected; }}
        public bool IsActive { get { return CurrentStatus == Status.Active; } }

        /// <summary>
        /// Both stored speeds are in metres per second. Only the one matching CurrentMode is
        /// reported, converted to km/h, and the result is 0 when no mode is set.
        /// </summary>
        public float TargetSpeedInKmH
        {
            get
            {
                if( CurrentMode == Mode.SpeedLimiter )
                    return SpeedLimit * Utils.MeterPerSecond2KilometerPerHour;
                else if( CurrentMode == Mode.CruiseControl )
                    return CruiseSpeed * Utils.MeterPerSecond2KilometerPerHour;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Backed directly by the controller's speedControl, so the value survives Deactive and is
        /// reused later as the memorized limit.
        /// </summary>
        public float SpeedLimit {
            get
            {
                return vehicleController.speedControl.speedLimit;
            }
            private set
            {
                vehicleController.speedControl.speedLimit = value;
            }
        }

        public float CruiseSpeed
        {
            get
            {
                return vehicleController.speedControl.cruiseSpeed;
            }
            private set
            {
                vehicleController.speedControl.cruiseSpeed = value;
            }
        }

        public bool IsTriyingMoveFasterThanSpeedLimit
        {
            get; private set;
        }

        public event System.Action OnModeChanged;
        public event System.Action OnStatusChanged;
        public event System.Action OnTryingMoveFasterThanSpeedLimit;

        /// <summary>
        /// Casts to VPVehicleController, so any other VehicleBase type throws InvalidCastException.
        /// The controller must be stored before SetModeAndStatus runs, because that method writes
        /// its flags. Both speeds are zeroed so the memorized-speed methods treat them as unset.
        /// </summary>
        public void SetVehiclePhysics( VehicleBase vehiclebase )
        {
            vehicleController = ( VPVehicleController )vehiclebase;
            vehicleController.speedControl.minSpeedForCC = MIN_VALID_SPEED;
            SetModeAndStatus( Mode.None, Status.Deactive );
            SpeedLimit = 0;
            CruiseSpeed = 0;
            // The edge detector samples the over-limit flag through this lambda each time
            // CheckMovingFasterThanSpeedLimit updates it.
            movingFasterThanSpeedLimitAnalysis = new FilteredSignalEdge( () => IsTriyingMoveFasterThanSpeedLimit, 0.1f, 2.0f );
        }

        /// <summary>
        /// Holds Time.timeSinceLevelLoad from when Preselected was entered, and 0 otherwise;
        /// CheckPreselectedTimeOut reads it.
        /// </summary>
        float preselectedTimeStamp;
        const float PRESELECTED_TIMEOUT = 5;
        FilteredSignalEdge movingFasterThanSpeedLimitAnalysis;
        const float SPEED_LIMIT_WARNING_THROTTLE = 0.9f;
        /// <summary>
        /// Speeds here are in metres per second. 50/60 m/s is 3 km/h and 5/18 m/s is 1 km/h, so
        /// five times that is 5 km/h, and 15/3.6 m/s is 15 km/h, about 4.17 m/s.
        /// </summary>
        const float SPEED_LIMIT_WARNING_DIFF = (50.0f / 60.0f);
        const float SPEED_LIMIT_INCREASE = ( 5.0f / 18.0f );
        const float SPEED_LIMIT_INCREASE_MULT = 5.0f * ( 5.0f / 18.0f );
        const float CRUISE_SPEED_INCREASE = ( 5.0f / 18.0f );
        const float CRUISE_SPEED_INCREASE_CONTINUOUS = 5.0f * ( 5.0f / 18.0f );
        const float MIN_VALID_SPEED = 15.0f / 3.6f;
        /// <summary>
        /// A stored speed below this threshold counts as never set.
        /// </summary>
        private const float ZERO = 0.001f;

        private VPVehicleController vehicleController;

        void Update()
        {
            if( vehicleController == null )
                return;
            // Losing the engine drops any active mode back to None/Deactive; the mode check skips
            // this when the device is already off.
            if( !Utils.IsEngineWorking( vehicleController ) && ( !( CurrentMode == Mode.None ) ) )
            {
                Deactive();
            }

            CheckPreselectedTimeOut();
        }

        /// <summary>
        /// If the device stays Preselected for more than PRESELECTED_TIMEOUT seconds (5) without
        /// being activated, it falls back to Deactive.
        /// </summary>
        void CheckPreselectedTimeOut()
        {
            if( IsPreselected && 
                (Time.timeSinceLevelLoad - preselectedTimeStamp) > PRESELECTED_TIMEOUT )
            {
                Deactive();
            }
        }

        public void SetCruiseControlEnabled( bool e )
        {
            IsCruiseControlEnabled = e;
        }

        public void SetSpeedLimiterEnabled( bool e )
        {
            IsSpeedLimiterEnabled = e;
        }

        /// <summary>
        /// Each call moves one step in the cycle; with both systems enabled it goes None,
        /// SpeedLimiter, CruiseControl, then Deactive. Preselecting from an active mode turns that
        /// mode's controller flag off, because Preselected status clears both flags.
        /// </summary>
        public void Preselect()
        {
            Mode nextMode = CalculateNextPreselectedMode();
            if( nextMode == Mode.None )
                Deactive();
            else
                SetModeAndStatus( nextMode, Status.Preselected );
        }

        /// <summary>
        /// From CruiseControl the next mode is always None, and from None the limiter is preferred
        /// when it is enabled. With only cruise enabled, the cycle is None, CruiseControl, None.
        /// </summary>
        Mode CalculateNextPreselectedMode()
        {
            if( !IsSpeedLimiterEnabled && !IsCruiseControlEnabled )
                return Mode.None;
            else if( CurrentMode == Mode.None )
            {
                if( IsSpeedLimiterEnabled )
                    return Mode.SpeedLimiter;
                else
                    return Mode.CruiseControl;
            }
            else if( CurrentMode == Mode.SpeedLimiter )
            {
                if( IsCruiseControlEnabled )
                    return Mode.CruiseControl;
                else
                    return Mode.None;
            }
            else
                return Mode.None;
        }

        /// <summary>
        /// A SpeedLimit below ZERO means none has been stored, so the current vehicle speed is used
        /// instead; this is the case after SetVehiclePhysics sets it to 0.
        /// </summary>
        public void ActiveAndSetMemorizedSpeedAsSpeedLimit()
        {
            if( SpeedLimit < ZERO )
            {
                ActiveAndSetCurrentSpeedAsSpeedLimit();
            }
            else
            {
                ActiveAndSetSpeedLimit( SpeedLimit );
            }
        }

        public void ActiveAndSetCurrentSpeedAsSpeedLimit()
        {
            ActiveAndSetSpeedLimit( Utils.SpeedInMeterPerSecond( vehicleController ) );
        }

        /// <summary>
        /// Speeds under MIN_VALID_SPEED are ignored silently. At 3 m/s (10.8 km/h) nothing changes,
        /// and a Preselected state keeps counting down to its timeout. The mode is not changed
        /// here, so the value lands in whichever of SpeedLimit or CruiseSpeed matches the mode set
        /// by Preselect.
        /// </summary>
        void ActiveAndSetSpeedLimit( float newSpeed )
        {
            if( newSpeed < MIN_VALID_SPEED )
                return;
            SetModeAndStatus( CurrentMode, Status.Active );
            SetSpeed( newSpeed );
        }

        public void ActiveAndSetMemorizedSpeedAsCruiseSpeed()
        {
            if( CruiseSpeed < ZERO )
            {
                ActiveAndSetCurrentSpeedAsCruiseSpeed();
            }
            else
            {
                ActiveAndSetCruiseSpeed( CruiseSpeed );
            }
        }

        public void ActiveAndSetCurrentSpeedAsCruiseSpeed()
        {            
            ActiveAndSetCruiseSpeed( Utils.SpeedInMeterPerSecond( vehicleController ) );            
        }

        /// <summary>
        /// Uses the same speed gate and routing as ActiveAndSetSpeedLimit, so with CurrentMode
        /// SpeedLimiter the value would be stored as SpeedLimit.
        /// </summary>
        void ActiveAndSetCruiseSpeed( float newSpeed )
        {
            if( newSpeed < MIN_VALID_SPEED )
                return;
            SetModeAndStatus( CurrentMode, Status.Active );
            SetSpeed( newSpeed );
        }

        /// <summary>
        /// With CurrentMode None, neither speed is written.
        /// </summary>
        void SetSpeed( float newSpeed )
        {
            if( CurrentMode == Mode.SpeedLimiter )
            {
                SpeedLimit = newSpeed;
            }
            else if( CurrentMode == Mode.CruiseControl )
            {
                CruiseSpeed = newSpeed;
            }
        }

        public void Deactive()
        {
            SetModeAndStatus( Mode.None, Status.Deactive );
        }

        public void IncreaseSpeedLimit()
        {
            ChangeSpeedLimit( SPEED_LIMIT_INCREASE );
        }

        public void LongIncreaseSpeedLimit()
        {
            ChangeSpeedLimit( SPEED_LIMIT_INCREASE_MULT );
        }

        public void DecreaseSpeedLimit()
        {
            ChangeSpeedLimit( -SPEED_LIMIT_INCREASE );
        }

        public void LongDecreaseSpeedLimit()
        {
            ChangeSpeedLimit( -SPEED_LIMIT_INCREASE_MULT );
        }

        /// <summary>
        /// Applies whatever the mode or status and clamps only from below. Starting from an unset
        /// limit of 0, one increase gives 5/18 m/s, and the clamp lifts it to 15 km/h.
        /// </summary>
        void ChangeSpeedLimit( float deltaSpeed )
        {
            SpeedLimit += deltaSpeed;
            SpeedLimit = Mathf.Max( MIN_VALID_SPEED, SpeedLimit );
        }

        public void IncreaseCruiseSpeed()
        {
            ChangeCruiseSpeed( CRUISE_SPEED_INCREASE );
        }

        /// <summary>
        /// Scaled by Time.deltaTime, so calling it every frame changes the cruise speed by 5 km/h
        /// for each second it is held.
        /// </summary>
        public void ContinuousIncreaseCruiseSpeed()
        {
            ChangeCruiseSpeed( CRUISE_SPEED_INCREASE_CONTINUOUS * Time.deltaTime );
        }

        public void DecreaseCruiseSpeed()
        {
            ChangeCruiseSpeed( -CRUISE_SPEED_INCREASE );
        }

        public void ContinuousDecreaseCruiseSpeed()
        {
            ChangeCruiseSpeed( -CRUISE_SPEED_INCREASE_CONTINUOUS * Time.deltaTime );
        }

        void ChangeCruiseSpeed( float deltaSpeed )
        {
            CruiseSpeed += deltaSpeed;
            CruiseSpeed = Mathf.Max( MIN_VALID_SPEED, CruiseSpeed );
        }

        /// <summary>
        /// Both fields are written before any event fires, so handlers see the final mode and
        /// status. The mode event is raised before the status event, and each fires only when its
        /// own value changed.
        /// </summary>
        void SetModeAndStatus( Mode newMode, Status newStatus )
        {
            Mode prevMode = CurrentMode;
            Status prevStatus = CurrentStatus;

            CurrentMode = newMode;
            CurrentStatus = newStatus;

            if( prevMode != CurrentMode && OnModeChanged != null )
                OnModeChanged();

            if( prevStatus != CurrentStatus && OnStatusChanged != null )
                OnStatusChanged();

            preselectedTimeStamp = CurrentStatus == Status.Preselected ? Time.timeSinceLevelLoad : 0;
            
            // Only an Active status with a real mode engages the controller. Preselected, Deactive
            // or Mode.None turn both flags off.
            if( CurrentMode == Mode.None || CurrentStatus == Status.Deactive || 
                CurrentStatus == Status.Preselected )
            {
                vehicleController.speedControl.speedLimiter = false;
                vehicleController.speedControl.cruiseControl = false;
            }
            else if( CurrentStatus == Status.Active && CurrentMode == Mode.SpeedLimiter)
            {
                vehicleController.speedControl.speedLimiter = true;
                vehicleController.speedControl.cruiseControl = false;
            }
            else if( CurrentStatus == Status.Active && CurrentMode == Mode.CruiseControl)
            {
                vehicleController.speedControl.speedLimiter = false;
                vehicleController.speedControl.cruiseControl = true;
            }
        }

        

        /// <summary>
        /// Entry point for pedal and lever state; the over-limit flag and its edge detector advance
        /// only when this method is called.
        /// </summary>
        public void SetOtherSystemsInput( float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever )
        {
            CheckMovingFasterThanSpeedLimit( throttlePedal );
            CheckDeactiveCruiseControlByInput( brakePedal, clutchPedal, retarderLever );
        }

        void CheckMovingFasterThanSpeedLimit( float throttlePedal )
        {
            // A positive diff means the vehicle is below the limit. With SpeedLimit 22.0 and speed
            // 21.5, diff is 0.5, which is within 0.833, so a throttle of at least 0.9 with an
            // active limiter sets the flag.
            float diff = SpeedLimit - vehicleController.speed;
            IsTriyingMoveFasterThanSpeedLimit = IsActive && 
                CurrentMode == Mode.SpeedLimiter &&
                throttlePedal >= SPEED_LIMIT_WARNING_THROTTLE &&
                diff <= SPEED_LIMIT_WARNING_DIFF;

            movingFasterThanSpeedLimitAnalysis.Update();
            // The event follows the detector's HighPulse rather than the raw flag.
            if( movingFasterThanSpeedLimitAnalysis.HighPulse &&
                OnTryingMoveFasterThanSpeedLimit != null )
            {
                OnTryingMoveFasterThanSpeedLimit();
            }
        }

        /// <summary>
        /// The non-short-circuit | binds tighter than &amp;&amp;, so the test reads as: active
        /// cruise control and (brake or clutch above 0.1, or the retarder lever on).
        /// </summary>
        void CheckDeactiveCruiseControlByInput( float brakePedal, float clutchPedal, bool retarderLever )
        {
            if( CurrentStatus == Status.Active &&
                CurrentMode == Mode.CruiseControl &&
                ( brakePedal > 0.1f || clutchPedal > 0.1f ) |
                retarderLever )
            {
                Deactive();
            }
        }
    }
}
