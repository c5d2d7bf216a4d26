/*
 * Holds hardware parameters for one product as a key-to-Param dictionary. Load reads an XML file
 * named after the product into that dictionary, and falls back to an empty one when the file is
 * absent. Save writes the dictionary's Param values back out under the same root element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class HardwareConfiguration: IHardwareConfiguration
	{
		const string ROOT_XML_TAG = "hardware";


		Dictionary<string, Param> _overrideValuesOfKeys;

		public HardwareConfiguration()
		{
			_overrideValuesOfKeys = new Dictionary<string, Param>();
		}

		public HardwareConfiguration(Dictionary<string, Param> overrideValuesOfKeys)
		{
			_overrideValuesOfKeys = overrideValuesOfKeys;
		}

		public System.Collections.Generic.Dictionary<string, Param> HardwareParameters
		{
			get
			{
				return this._overrideValuesOfKeys;
			}
			set
			{
				_overrideValuesOfKeys = value;
			}
		}

		public static HardwareConfiguration Load(string product, string country)
		{
			HardwareConfiguration hardwareConfigurations;
			// Only product selects the file. For product "X" the path ends in
			// hardware_config_X.xml under the data folder.
			string configFilePath = Application.dataPath + "/configuration/hardware/hardware_config_" + product + ".xml";
			if (File.Exists(configFilePath))
			{
				var parameters = ParamUtils.LoadParamFile(configFilePath, ROOT_XML_TAG);
				hardwareConfigurations = new HardwareConfiguration(parameters);
			}
			else
			{
				hardwareConfigurations = new HardwareConfiguration();
			}
			return hardwareConfigurations;
		}

		public static void Save(HardwareConfiguration hardwareConfiguration, string path)
		{
			FileStream outFile = new FileStream(path, FileMode.Create);
			XmlSerializer paramSerializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute() { ElementName = ROOT_XML_TAG });

			// Dictionary keys are not written. Only the Param values are serialized, as a Param
			// array in the dictionary's enumeration order, and any existing file at path is
			// overwritten.
			paramSerializer.Serialize(outFile, hardwareConfiguration.HardwareParameters.Select(obj =>
					   {
						   return obj.Value;
					   }).ToArray());

			outFile.Flush();
			outFile.Close();
		}
	}
}
