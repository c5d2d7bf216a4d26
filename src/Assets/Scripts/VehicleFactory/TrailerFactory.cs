// Factory of one trailer of the user's set: the common pieces of a vehicle.
using VehicleDynamics;
using Zenject;

namespace VehicleFactory
{
	public class TrailerFactory : VehicleFactory
	{
		public TrailerFactory(TrailerPieceCollection pieces, ParsedSettings parsedSettings, SerializedSettings serializedSettings, DiContainer container)
			: base(pieces, parsedSettings, serializedSettings, container)
		{
		}
	}
}
