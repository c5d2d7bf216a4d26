/*
 * Describes one option offered by the exercise editor. It has the same display strings as a
 * configuration option, plus a mini icon, a header background, a reference, several feature flags
 * and an open list of extra key/value Param entries. Each private field has SerializeField for
 * Unity, and each scalar property has XmlAttribute for XmlSerializer. The flags are kept as
 * strings, so callers decide how to parse them. Extra entries are added one by one with
 * AddAdditionalInfo or all at once through AdditionalInfo, and GetInfo finds one by key.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Object that represents an editor parameter value to be shown in dropDowns, buttons, toggles and sliders
    /// </summary>
    [Serializable]
    public class ExerciseParamValue
    {
        #region variables
        // Valores mínimos del XML
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        [SerializeField]
        protected string _val;
        [SerializeField]
        private string _showValueAs;
        [SerializeField]
        private string _icon;
        [SerializeField]
        private string _miniIcon; // MINI ICONO
        [SerializeField]
        private string _headBackground;
        [SerializeField]
        private string _atlas;


        // Parámetros extra
        [SerializeField]
        private string _reference;
        /// <summary>
        /// These flags are plain strings taken from XML attributes; nothing in this class converts
        /// them to booleans or checks their text.
        /// </summary>
        [SerializeField]
        private string _hasIntensity;
        [SerializeField]
        private string _allowsChains;
        [SerializeField]
        private string _hasLateralAdherence;

        [SerializeField]
        private string _hasTrainRail;
        [SerializeField]
        private string _hasTraffic;
        [SerializeField]
        private string _debugEnvironment;

        //parámetros opcionales
        [SerializeField]
        private List<Param> _additionalInfo = new List<Param>();
        #endregion


        #region constructors
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it fills
        /// the attributes through the setters.
        /// </summary>
        public ExerciseParamValue() { }

        /// <summary>
        /// Runs the seven-argument constructor, then copies additionalInfo into a new list through
        /// the AdditionalInfo setter; a null array makes ToList throw ArgumentNullException. No
        /// constructor takes MiniIcon, HeadBackground, Reference or the flags, so they stay null
        /// until set through their properties.
        /// </summary>
        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, Param[] additionalInfo) : this(id, title, description, value, showValueAs, icon, atlas)
        {
            AdditionalInfo = additionalInfo;
        }

        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) : this(id, title, description, value, showValueAs, icon)
        {
            Atlas = atlas;
        }

        /// <summary>
        /// Base of the constructor chain; Atlas is set only by the longer overloads.
        /// </summary>
        public ExerciseParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            ID = id;
            Title = title;
            Description = description;
            Value = value;
            ShowValueAs = showValueAs;
            Icon = icon;
        }
        #endregion

        #region atributos XmlAttribute
        [XmlAttribute("id")]
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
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
        [XmlAttribute("value")]
        public string Value
        {
            get
            {
                return _val;
            }
            set
            {
                _val = value;
            }
        }
        [XmlAttribute("showValueAs")]
        public string ShowValueAs
        {
            get
            {
                // Same fallback as ConfigurationParamValue: a null or empty stored value yields
                // Title, and XmlSerializer writes that fallback back out when saving.
                return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs;
            }
            set
            {
                _showValueAs = value;
            }
        }
        [XmlAttribute("icon")]
        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }
        [XmlAttribute("miniIcon")]
        public string MiniIcon
        {
            get
            {
                return _miniIcon;
            }
            set
            {
                _miniIcon = value;
            }

        }
        [XmlAttribute("headBackground")]
        public string HeadBackground
        {
            get
            {
                return _headBackground;
            }
            set
            {
                _headBackground = value;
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
        [XmlAttribute("reference")]
        public string Reference
        {
            get
            {
                return _reference;
            }
            set
            {
                _reference = value;
            }
        }
        [XmlAttribute("hasIntensity")]
        public string HasIntensity
        {
            get
            {
                return _hasIntensity;
            }
            set
            {
                _hasIntensity = value;
            }
        }
        [XmlAttribute("allowsChains")]
        public string AllowsChains
        {
            get
            {
                return _allowsChains;
            }
            set
            {
                _allowsChains = value;
            }
        }
        [XmlAttribute("hasLateralAdherence")]
        public string HasLateralAdherence
        {
            get
            {
                return _hasLateralAdherence;
            }
            set
            {
                _hasLateralAdherence = value;
            }
        }
        [XmlAttribute("hasTrainRail")]
		public string HasTrainRail
		{
			get
			{
				return _hasTrainRail;
			}
			set
			{
				_hasTrainRail = value;
			}
		}
		[XmlAttribute("hasTraffic")]
		public string HasTraffic
		{
			get
			{
				return _hasTraffic;
			}
			set
			{
				_hasTraffic = value;
			}
		}
		[XmlAttribute("debugEnvironment")]
		public string DebugEnvironment
		{
			get => _debugEnvironment;
			set => _debugEnvironment = value;
		}

        /// <summary>
        /// Items extra-attributes. Can contain images, values for sliders...
        /// </summary>
        public Param[] AdditionalInfo
        {
            get
            {
                // Each call returns a new array, so edits to the array do not reach this object's
                // list, though the Param objects in it are shared. The setter replaces the list
                // with a copy and throws ArgumentNullException on null. The property has no
                // XmlAttribute, so XmlSerializer writes it as a child element holding the entries,
                // not as an attribute.
                return _additionalInfo.ToArray();
            }
            set
            {
                _additionalInfo = value.ToList();
            }
        }
        #endregion


        /// <summary>
        /// Add extra-attribute
        /// </summary>
        /// <param name="info"></param>
        public void AddAdditionalInfo(Param info)
        {
            // Appends without checking the key, so duplicate keys can coexist; GetInfo then
            // returns the one added first.
            _additionalInfo.Add(info);
        }


        /// <summary>
        /// Add extra-attribute
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddAdditionalInfo(string key, string value)
        {
            // Wraps the pair in a new Param before appending, with the same duplicate rule as the
            // overload above.
            _additionalInfo.Add(new Param(key, value));
        }


        /// <summary>
        /// Remove extra-attribute
        /// </summary>
        /// <param name="info"></param>
        public void RemoveInfo(Param info)
        {
            // Removes the first entry that List.Remove finds equal to info and does nothing when
            // there is none; how equality is decided depends on Param.
            _additionalInfo.Remove(info);
        }


        /// <summary>
        /// Get attribute by Key.
        /// </summary>
        /// <param name="info">key</param>
        /// <returns>The param if exists, else null</returns>
        public Param GetInfo(string info)
        {
            // Walks the list in insertion order and stops at the first entry whose key equals info
            // exactly. Unlike ConfigurationParam.GetValue, the match is case-sensitive, so "Color"
            // does not find "color". Returns null when no key matches or the list is empty.
            Param p = null;
            bool found = false;
            for (int i = 0; i < _additionalInfo.Count && !found; i++)
            {
                Param aux = _additionalInfo[i];
                if (aux.key == info)
                {
                    p = aux;
                    found = true;
                }
            }
            return p;
        }
    }
}
