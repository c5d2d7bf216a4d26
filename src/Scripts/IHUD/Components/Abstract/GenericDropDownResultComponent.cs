/*
 * Declares an empty class with no members or behavior.
 */
namespace TellaDor.HUD
{
	/// <summary>
	/// Passing false makes any use a compiler warning, not an error.
	/// </summary>
	[System.Obsolete ("Not used core 2.0", false)]
	public class GenericDropDownResultComponent
	{
	}
}
