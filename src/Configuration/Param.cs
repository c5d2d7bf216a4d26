/*
 * Defines key/value parameters that are read from and written to XML. BaseParam holds a key and a
 * value as attributes. Param adds an array of values and falls back to the first of them when no
 * value was given. ExerciseParam adds display fields and keeps its values as ExerciseParamValue
 * objects in a list, with helpers to add, remove, find and copy them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class BaseParam
	{
		[SerializeField]
		protected string _key;

		[SerializeField]
		protected string _value;

		public BaseParam()
		{
		}

		public BaseParam(string key, string value)
		{
			this.key = key;
			this.value = value;
		}

		[XmlAttribute]
		public virtual string key
		{
			get
			{
				return _key;
			}
			set
			{
				_key = value;
			}
		}

		[XmlAttribute]
		public virtual string value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
	}

	[System.Serializable]
	public class Param : BaseParam
	{
		[SerializeField]
		protected string[] _values;

		public Param()
		{
		}

		public Param(string key, string value) : base(key, value)
        {
		}

		/// <summary>
		/// Leaves the single value unset, so value reads back as the first entry of values.
		/// </summary>
		public Param(string key, string[] values)
		{
			this.key = key;
			this.values = values;
		}

		public Param(string key, string value, string[] values) : base(key, value)
		{
			this.values = values;
		}

		/// <summary>
		/// If not user value, provide a default one
		/// </summary>
		[XmlAttribute]
		public override string value
		{
			get
			{
				// An empty string counts as unset: with _value "" and values {"low","high"} the
				// getter returns "low". With no values it returns null.
				if (!string.IsNullOrEmpty(_value))
					return _value;
				if (values != null && values.Length > 0)
					return values[0];

				return null;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Each entry is written as its own value element. Because serialization reads the value
		/// getter above, a Param saved without its own value writes the first entry as its value
		/// attribute.
		/// </summary>
		[XmlElement("value")]
		public string[] values
		{
			get
			{
				return _values;
			}
			set
			{
				_values = value;
			}
		}
	}

	public class ExerciseParam : BaseParam
	{
		[SerializeField]
		private string _category;

		[SerializeField]
		private string _title;

		[SerializeField]
		private string _description;

		[SerializeField]
		private string _atlas;
		
		[SerializeField]
		private string _alias;

		[SerializeField]
		private string[] _BABehaviours;

		[SerializeField]
		private List<ExerciseParamValue> _values = new List<ExerciseParamValue>();

		/// <summary>
		/// Marked XmlIgnore, so it is not kept through a save and load.
		/// </summary>
		[XmlIgnore]
		public bool Fold { get; set; }


		public ExerciseParam()
		{
		}

		public ExerciseParam(string key, string value) : base (key, value)
        {
		}

		public ExerciseParam(string key, string value, string title, string description) : this (key, value)
		{
			Title = title;
			Description = description;
		}

		public ExerciseParam(string key, string value, string title, string description, string atlas) : this (key, value, title, description)
		{
			Atlas = atlas;
		}

		[XmlAttribute("category")]
		public string Category
		{
			get
			{
				return _category;
			}
			set
			{
				_category = value;
			}
		}

		[XmlAttribute("title")]
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		[XmlAttribute("description")]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		[XmlAttribute("atlas")]
		public string Atlas
		{
			get
			{
				return _atlas;
			}
			set
			{
				_atlas = value;
			}
		}

		[XmlAttribute("alias")]
		public string Alias
		{
			get
			{
				return _alias;
			}
			set
			{
				_alias = value;
			}
		}

		[XmlArrayItem("behaviour")]
		public string[] BABehaviours
		{
			get
			{
				return _BABehaviours;
			}
			set
			{
				_BABehaviours = value;
			}
		}

		/// <summary>
		/// Values of a key [CONFIGURATION] 
		/// </summary>
		public ExerciseParamValue[] Values
		{
			// The getter returns a new array each time, so resizing that array does not change the
			// parameter, though its elements are the stored objects. The setter copies the array
			// into a new list, and ToList throws on null.
			get
			{
				return _values.ToArray();
			}
			set
			{
				_values = value.ToList();
			}
		}

		public ExerciseParamValue[] ClonedValues
		{
			get
			{
				// Builds new ExerciseParamValue objects property by property, so changing a copy
				// does not change the stored values.
				ExerciseParamValue[] clonedValues = new ExerciseParamValue[_values.Count];
				int i = 0;
				foreach(ExerciseParamValue val in _values)
				{
					clonedValues[i] = new ExerciseParamValue(val.ID, val.Title, val.Description, val.Value, val.ShowValueAs, val.Icon, val.Atlas);
					clonedValues[i].MiniIcon = val.MiniIcon;
					clonedValues[i].HeadBackground = val.HeadBackground;
					clonedValues[i].HasIntensity = val.HasIntensity;
					clonedValues[i].HasTraffic = val.HasTraffic;
					clonedValues[i].HasLateralAdherence = val.HasLateralAdherence;
                    clonedValues[i].HasTrainRail = val.HasTrainRail;
					clonedValues[i].AdditionalInfo = val.AdditionalInfo;
					clonedValues[i].Reference = val.Reference;
					clonedValues[i].AllowsChains = val.AllowsChains;
					clonedValues[i].DebugEnvironment = val.DebugEnvironment;

					i++;
				}
				return clonedValues;
			}
		}

		public void AddValue(ExerciseParamValue exerciseParamValue)
		{
			_values.Add(exerciseParamValue);
		}

		/// <summary>
		/// This overload creates the value without passing an ID.
		/// </summary>
		public void AddValue(string title, string description, string value, string showValueAs, string icon, string atlas)
		{
			_values.Add(new ExerciseParamValue(title, description, value, showValueAs, icon, atlas));
		}

		public void RemoveValue(ExerciseParamValue exerciseParamValue)
		{
			// List.Remove drops only the first equal entry and does nothing when none matches.
			_values.Remove(exerciseParamValue);
		}

		/// <summary>
		/// Returns the first entry whose Value matches ignoring case, comparing through ToLower, or
		/// null when none does. The loop ends at the first match, and a null argument or null
		/// stored Value throws.
		/// </summary>
		public ExerciseParamValue GetValue(string value)
		{
			ExerciseParamValue v = null;
			bool found = false;
			for (int i = 0; i < _values.Count && found == false; i++)
			{
				ExerciseParamValue _v = _values[i];
				if (_v.Value.ToLower() == value.ToLower())
				{
					v = _v;
					found = true;
				}
			}

			return v;
		}
	}

}
