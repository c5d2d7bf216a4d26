// The exercise settings of one vehicle of the user's set, as VehicleConfigurationParserService reads them from the exercise parameters.
using VehicleDynamics;

namespace VehicleFactory
{
	public class ParsedSettings
	{
		public int id;
		public VehicleMeshDescriptor.Skin.Id skin;
		public VehiclePhysics.Gearbox.Type gearboxType = VehiclePhysics.Gearbox.Type.Automatic;

		public Cargo.LoadPosition lateralLoadPosition = Cargo.LoadPosition.Middle;
		public Cargo.LoadPosition verticalLoadPosition = Cargo.LoadPosition.Inferior;
		public Cargo.LoadPosition longitudinalLoadPosition = Cargo.LoadPosition.Middle;
		public Cargo.ViscosityMode viscosity = Cargo.ViscosityMode.Low;
		public float loadPercentage;

		public bool esp = true;
		public bool asr = true;
		public bool abs = true;

		public bool speedLimiter;
		public bool cruiseControl;
		public bool blindSpotSensor;
		public bool parkingSensor;
		public bool chains;
		public bool inclinometer;
	}
}
