// The localization (regional look) of a passenger body, set on its prefab; nothing in the code reads it by name.
namespace TellaDor.Services.Passengers
{
	public enum LocalizationType
	{
	}
}
