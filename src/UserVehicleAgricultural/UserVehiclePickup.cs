// The project's UserVehiclePickup: the user's pickup, a motor vehicle whose exercise may fit snow chains and an
// inclinometer; it answers whether they are on (read by the ground grip, the chains speed infraction and the HUD).
namespace TellaDor.Vehicles
{
	public class UserVehiclePickup : UserVehicleMotor
	{
		public bool activeChains;
		public bool activeInclinometer;

		protected override void ApplyParsedSettings()
		{
			base.ApplyParsedSettings();
			activeChains = parsedSettings.chains;
			activeInclinometer = parsedSettings.inclinometer;
		}
	}
}
