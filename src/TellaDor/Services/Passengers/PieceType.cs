// The kinds of dress pieces a passenger body wears (PassengerDescriptor._hairs and ._shirts).
namespace TellaDor.Services.Passengers
{
	public enum PieceType
	{
		Hair,
		Shirt
	}
}
