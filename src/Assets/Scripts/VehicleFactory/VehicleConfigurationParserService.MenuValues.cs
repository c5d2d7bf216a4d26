// The other half of VehicleConfigurationParserService: the way back from a dynamics value to its menu option
// (the inverse of ParseKeyInArrayAndReturnIndexInOtherArray).
using System.Collections.Generic;

namespace VehicleFactory
{
	public partial class VehicleConfigurationParserService
	{
		string ParseKeyInArrayAndReturnLoadPositionValueInString<T>(T currentValue, string[] options, IList<T> equivalent,
			string defaultValue)
		{
			for (int index = 0; index < equivalent.Count && index < options.Length; ++index)
			{
				if (EqualityComparer<T>.Default.Equals(equivalent[index], currentValue))
					return options[index];
			}
			return defaultValue;
		}
	}
}
