// The gender of a passenger body and of the dress pieces that fit it.
namespace TellaDor.Services.Passengers
{
	public enum GenderType
	{
		Male,
		Female
	}
}
