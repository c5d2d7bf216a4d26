/*
 * Reads driver inputs back from the vehicle's input data channel, decoding pedal and steer values
 * with Utils.ODBII2Float at scale 10000, and writes the clutch pedal the same way. Trailer and
 * hidden brakes are held only as local fields and are not sent to the vehicle. SetVehiclePhysics
 * must be called before any read.
 */
namespace VehicleDynamics {
    public class VehicleInput : IVehicleInput, IComponent, IVehiclePhysicsReliant {
        /// <summary>
        /// Returns the raw key channel value without decoding it.
        /// </summary>
        public int KeyState()
        {
            return GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Key );
        }

        public float Throttle()
        {
            int value = GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Throttle );
            return Utils.ODBII2Float( value, 10000 );
        }

        /// <summary>
        /// Any raw handbrake value above zero counts as engaged.
        /// </summary>
        public bool IsHandbrake()
        {
            int value = GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Handbrake );
            return value > 0;
        }

        public float FrontBrake()
        {
            int value = GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Brake );
            return Utils.ODBII2Float( value, 10000 );
        }

        /// <summary>
        /// Reads the Handbrake channel, the same one IsHandbrake tests, but decodes it as a ratio.
        /// </summary>
        public float RearBrake()
        {
            int value = GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Handbrake );
            return Utils.ODBII2Float( value, 10000 );
        }

        public float ClutchPedal()
        {
            return Utils.GetClutchPedal( vehicleBase );
        }

        public void SetClutchPedal( float value )
        {
            int newValue = Utils.Float2ODBII( value,10000 );
            vehicleBase.data.Set( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Clutch, newValue );
        }

        public bool IsBraking()
        {
            return Utils.IsBraking( vehicleBase );
        }

        /// <summary>
        /// Returns the raw integer from the Retarder channel, not decoded like the pedal values.
        /// </summary>
        public int RetarderPosition()
        {
            return GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Retarder );
        }

        float trailerBrake = 0;

        float hiddenBrake = 0;

        /// <summary>
        /// Positive values count as applied; zero or negative values do not.
        /// </summary>
        public bool IsTrailerBrake()
        {
            return trailerBrake > 0;
        }

        public bool IsHiddenBrake()
        {
            return hiddenBrake > 0;
        }

        public void SetTrailerBrake( float brake )
        {
            trailerBrake = brake;
        }

        public void SetHiddenBrake( float hiddenBrake )
        {
            this.hiddenBrake = hiddenBrake;
        }

        public float Steer()
        {
            int data = GetData( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Steer );
            return Utils.ODBII2Float( data, 10000 );
        }



        protected int GetData( int idChannel, int idValue )
        {
            return vehicleBase.data.Get( idChannel, idValue );
        }

        public void SetVehiclePhysics( VehiclePhysics.VehicleBase v )
        {
            vehicleBase = v;
        }

        VehiclePhysics.VehicleBase vehicleBase;
    }
}
