/*
 * Holds one configurable item read from XML. Its key and value come from BaseParam; its title,
 * description, atlas, button action, path and argument are XML attributes; and its selectable
 * options are a list of ConfigurationParamValue. Each private field carries SerializeField so
 * Unity keeps it, and each public property wraps one field so XmlSerializer can read and write it.
 * Options are added through AddValue or the Values setter, read back as arrays through Values or
 * ClonedValues, and looked up by their value text with GetValue.
 */
using TellaDor.Services;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Object that inherit BaseParam and represents possible values for each item
    /// </summary>
    public class ConfigurationParam : BaseParam
    {
        #region variables
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        [SerializeField]
        private string _atlas;
        [SerializeField]
        private string _buttonAction;
        [SerializeField]
        private string _path;
        [SerializeField]
        private string _argument;
        /// <summary>
        /// The option list starts empty rather than null, so AddValue, GetValue and the Values
        /// getter work on a newly built item before any options are set.
        /// </summary>
        [SerializeField]
        private List<ConfigurationParamValue> _values = new List<ConfigurationParamValue>();
        #endregion

        #region constructors
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it
        /// assigns each attribute through the setters.
        /// </summary>
        public ConfigurationParam() { }

        public ConfigurationParam(string key, string value) : base(key, value) { }


        /// <summary>
        /// Chains to the key/value constructor first, so the BaseParam part is set before title and
        /// description; the five-argument form below chains to this one in turn.
        /// </summary>
        public ConfigurationParam(string key, string value, string title, string description) : this(key, value)
        {
            Title = title;
            Description = description;
        }


        public ConfigurationParam(string key, string value, string title, string description, string atlas) : this(key, value, title, description)
        {
            Atlas = atlas;
        }
        #endregion

        #region atributes XmlAttribute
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

        [XmlAttribute("buttonAction")]
        public string ButtonAction
        {
            get
            {
                return _buttonAction;
            }
            set
            {
                _buttonAction = value;
            }
        }

        [XmlAttribute("path")]
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

		[XmlAttribute("argument")]
		public string Argument
		{
			get
			{
				return _argument;
			}
			set
			{
				_argument = value;
			}
		}

        /// <summary>
        /// The getter returns a new array on each call, so reassigning its slots leaves the item's
        /// list unchanged, though the option objects in it are shared. The setter replaces the list
        /// with a copy of the given array, and a null array makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        [SerializeField]
        [XmlArrayItem]
        public ConfigurationParamValue[] Values
        {
            get
            {
                return _values.ToArray();
            }
            set
            {
                _values = value.ToList();
            }
        }

        /// <summary>
        /// Unlike Values, this builds a new ConfigurationParamValue for every option, so callers
        /// can edit the copies without touching this item's options.
        /// </summary>
        public ConfigurationParamValue[] ClonedValues
        {
            get
            {
                ConfigurationParamValue[] copy = new ConfigurationParamValue[_values.Count];
                int i = 0;
                foreach (ConfigurationParamValue cpv in _values)
                {
                    // ShowValueAs is read through its getter, which falls back to Title when
                    // empty, so the copy stores that text explicitly. An option with no
                    // showValueAs and Title "Fast" gives a copy whose showValueAs is "Fast", and
                    // renaming the copy later does not change what it shows.
                    copy[i] = new ConfigurationParamValue(cpv.ID, cpv.Title, cpv.Description, cpv.Value, cpv.ShowValueAs, cpv.Icon, cpv.Atlas);
                    // The seven-argument constructor has no ButtonAction slot, so it is copied
                    // here; without this line every copy would have a null button action.
                    copy[i].ButtonAction = cpv.ButtonAction;
                    i++;
                }
                return copy;
            }
        }
        #endregion


        /// <summary>
        /// Add possible value to an item.
        /// </summary>
        /// <param name="exerciseParamValue"></param>
        public void AddValue(ConfigurationParamValue exerciseParamValue)
        {
            _values.Add(exerciseParamValue);
        }


        /// <summary>
        /// Add possible value to an item.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="description"></param>
        /// <param name="value"></param>
        /// <param name="showValueAs"></param>
        /// <param name="icon"></param>
        /// <param name="atlas"></param>
        public void AddValue(string title, string description, string value, string showValueAs, string icon, string atlas)
        {
            _values.Add(new ConfigurationParamValue(title, description, value, showValueAs, icon, atlas));
        }


        /// <summary>
        /// Remove possible value from an item.
        /// </summary>
        /// <param name="exerciseParamValue"></param>
        public void RemoveValue(ConfigurationParamValue exerciseParamValue)
        {
            // ConfigurationParamValue keeps the default reference equality, so only the very
            // instance that was added is removed. Only its first occurrence goes, and nothing
            // happens when it is absent.
            _values.Remove(exerciseParamValue);
        }


        /// <summary>
        /// Get attribute by Value.
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>The param if exists, else null</returns>
        public ConfigurationParamValue GetValue(string value)
        {
            // Scans options in list order and stops at the first whose Value matches ignoring
            // case, so "sunny" finds an option stored as "SUNNY". Returns null when nothing
            // matches or the list is empty. A null value, or an option with a null Value, throws
            // NullReferenceException once a comparison is reached.
            ConfigurationParamValue p = null;
            bool found = false;
            for (int i = 0; i < _values.Count && !found; i++)
            {
                ConfigurationParamValue aux = _values[i];
                if (aux.Value.ToLower() == value.ToLower())
                {
                    p = aux;
                    found = true;
                }
            }
            return p;
        }
    }
}
