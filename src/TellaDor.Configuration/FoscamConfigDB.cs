/*
 * Keeps FoscamConfigParam entries as a list plus a lookup dictionary keyed by lowercased, trimmed
 * key. Assigning Parameters, which XmlSerializer does while reading, rebuilds the dictionary at
 * once. AddParameter and RemoveParameter only discard the dictionary, and GetParamByID rebuilds it
 * on its next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
	[SerializableAttribute]
	[XmlRootAttribute("FoscamConfigDB")]
	public class FoscamConfigDB
	{
		[XmlArrayItem]
		[SerializeField]
		public FoscamConfigParam[] Parameters
		{
			// The getter returns a copy, so editing the array leaves the stored list unchanged;
			// use AddParameter or RemoveParameter instead.
			get{ return _parameters.ToArray(); }
			set
			{
				_parameters = value.ToList();
				if (_parametersDictionary == null)
					_parametersDictionary = new Dictionary<string, FoscamConfigParam>();
				_parametersDictionary.Clear();
				foreach (FoscamConfigParam param in _parameters)
				{
					// Keys that become equal after lowercasing and trimming collide, and
					// Dictionary.Add throws on the second one.
					_parametersDictionary.Add(param.key.ToLower().Trim(), param);
				}
			}
		}

		private List<FoscamConfigParam> _parameters;
		private Dictionary<string, FoscamConfigParam> _parametersDictionary;

		public FoscamConfigDB()
		{
			this._parameters = new List<FoscamConfigParam>();
		}

		public FoscamConfigParam GetParamByID(string id)
		{
			if (_parametersDictionary == null)
			{
				this._parametersDictionary = new Dictionary<string, FoscamConfigParam>();
				foreach (FoscamConfigParam param in _parameters)
				{
					this._parametersDictionary.Add(param.key.ToLower().Trim(), param);
				}
			}

			// The id is lowercased, so the lookup ignores case. It returns null rather than
			// throwing when no key matches.
			if (this._parametersDictionary.ContainsKey(id.ToLower()))
			{
				return this._parametersDictionary[id.ToLower()];
			}
			else
			{
				return null;
			}
		}

		public void AddParameter(FoscamConfigParam p)
		{
			_parameters.Add(p);
			_parametersDictionary = null;
		}

		public void RemoveParameter(FoscamConfigParam p)
		{
			_parameters.Remove(p);
			_parametersDictionary = null;
		}

		public static FoscamConfigDB LoadConfigFile(string configFilePath)
		{
			if (!File.Exists(configFilePath))
				return null;

			FileStream inFile = new FileStream(configFilePath, FileMode.Open);
			// DTD content is ignored and no resolver is set, so external references in the file
			// are not fetched.
			XmlReader reader = XmlReader.Create(inFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });

			XmlSerializer db_serializer = new XmlSerializer(typeof(FoscamConfigDB));
			FoscamConfigDB foscamDB = (FoscamConfigDB)db_serializer.Deserialize(reader);
			reader.Close();
			inFile.Close();
			return foscamDB;
		}

		public static void SaveConfigFile(FoscamConfigDB db, string configFilePath)
		{
			FileStream stream = new FileStream(configFilePath, FileMode.Create);
			var xmlSerializer = new XmlSerializer(typeof(FoscamConfigDB));
			xmlSerializer.Serialize(stream, db);
			stream.Flush();
			stream.Close();
		}
	}
}
