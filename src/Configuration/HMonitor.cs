/*
 * Holds per-monitor position and scale settings and saves them as an XML file. Each HMonitor keeps
 * its id, position and scale as strings, and these are written as XML attributes.
 * HMonitorContainer owns the list of monitors and a dictionary keyed by id. That dictionary is
 * rebuilt whenever the list is assigned, or built on the first lookup. LoadConfigFile reads the
 * file when it exists and otherwise creates one default entry per monitor, and SaveConfigFile
 * writes the container back.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class HMonitor
	{
		[XmlAttribute("id")]
		[SerializeField]
		public string id;

		[SerializeField]
		private string _posX;

		[SerializeField]
		private string _posY;

		[SerializeField]
		private string _scaleX;

		[SerializeField]
		private string _scaleY;

		public HMonitor()
		{
		}

		/// <summary>
		/// Position and scale all start as the string "0", so a new monitor has zero offset and
		/// zero scale until they are set.
		/// </summary>
		public HMonitor(string id)
		{
			this.id = id;
			_posX = "0";
			_posY = "0";
			_scaleX = "0";
			_scaleY = "0";
		}

		public HMonitor(string id, string posX, string posY, string scaleX, string scaleY)
		{
			this.id = id;
			_posX = posX;
			_posY = posY;
			_scaleX = scaleX;
			_scaleY = scaleY;
		}

		[XmlAttribute("posX")]
		public string posX
		{
			get { return _posX; }
			set { _posX = value; }
		}

		[XmlAttribute("posY")]
		public string posY
		{
			get { return _posY; }
			set { _posY = value; }
		}

		[XmlAttribute("scaleX")]
		public string scaleX
		{
			get { return _scaleX; }
			set { _scaleX = value; }
		}

		[XmlAttribute("scaleY")]
		public string scaleY
		{
			get { return _scaleY; }
			set { _scaleY = value; }
		}
	}

	[SerializableAttribute]
	[XmlRootAttribute("MonitorsDB")]
	public class HMonitorContainer
	{
		private Dictionary<string, HMonitor> _monitorsConfiguration;
		private List<HMonitor> _monitors;

		[SerializeField]
		[System.Xml.Serialization.XmlArrayItem]
		public List<HMonitor> Monitors {
			get {
				return this._monitors;
			}
			set {
				_monitors = value;
				
				// The dictionary mirrors the list by id. Dictionary.Add throws when two monitors
				// share an id or an id is null, so every id in an assigned list must be set and
				// unique.
				if (_monitorsConfiguration == null)
					_monitorsConfiguration = new Dictionary<string, HMonitor> ();
				
				_monitorsConfiguration.Clear ();
				
				foreach (HMonitor monitor in _monitors) {
					_monitorsConfiguration.Add (monitor.id, monitor);
				}
			}
		}

		public HMonitorContainer()
		{
			this._monitors = new List<HMonitor>();
		}

		public HMonitorContainer(int numMonitors)
		{
			this._monitors = new List<HMonitor>();

			// With numMonitors 3 this creates monitors with ids "0", "1" and "2".
			for(int x = 0; x < numMonitors; x++)
			{
				this._monitors.Add(new HMonitor(x.ToString()));
			}
		}

		/// <summary>
		/// Builds the id lookup on first use when the Monitors setter has not run, as after either
		/// constructor. The lookup is not refreshed when the list is changed in place, so assign
		/// Monitors again after editing it. Returns null for an unknown id.
		/// </summary>
		public HMonitor GetMonitorByID(string id)
		{
			if (this._monitorsConfiguration == null)
			{
				this._monitorsConfiguration = new Dictionary<string, HMonitor>();
				foreach (HMonitor monitor in _monitors)
				{
					this._monitorsConfiguration.Add(monitor.id, monitor);
				}
			}

			if(this._monitorsConfiguration.ContainsKey(id))
			{
				return  this._monitorsConfiguration[id];
			}
			else
			{
				return null;
			}
		}

		public static HMonitorContainer LoadConfigFile(string configFilePath ,int numMonitors)
		{
			HMonitorContainer monitorsSetup;
			// numMonitors only matters when no file exists; a present file alone decides which
			// monitors are loaded.
			if (File.Exists(configFilePath))
			{
				FileStream inFile = new FileStream(configFilePath, FileMode.Open);
				XmlReader reader = XmlReader.Create(inFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
				
				XmlSerializer db_serializer = new XmlSerializer(typeof(HMonitorContainer));
				monitorsSetup = (HMonitorContainer)db_serializer.Deserialize(reader);
				reader.Close();
				inFile.Close();
			}
			else
			{
				monitorsSetup = new HMonitorContainer(numMonitors);
			}

			

			return monitorsSetup;
		}

		public static void SaveConfigFile(HMonitorContainer db, string configFilePath)
		{
			XmlSerializer db_serializer = new XmlSerializer(typeof(HMonitorContainer));
			
			// FileMode.Create replaces any existing file at this path.
			FileStream outFile = new FileStream(configFilePath, FileMode.Create);
			db_serializer.Serialize(outFile, db);
			outFile.Flush();
			outFile.Close();
		}
	}
}
