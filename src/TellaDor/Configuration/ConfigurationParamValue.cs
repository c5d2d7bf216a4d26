/*
 * Describes one selectable option of a configuration item (an entry in a dropdown, button, toggle
 * or slider) as strings that map one-to-one onto XML attributes. Private fields carry
 * SerializeField for Unity, and public properties carry XmlAttribute for XmlSerializer. The
 * constructors chain from eight arguments down to six, so each longer form only adds its extra
 * field. ShowValueAs is the only property with logic.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Object that represents a item value to be shown in dropDowns, buttons, toggles and sliders
    /// </summary>
    [Serializable]
    public class ConfigurationParamValue
    {
        #region variables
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
        private string _atlas;
        [SerializeField]
        private string _buttonAction;
        #endregion


        #region constructors
        /// <summary>
        /// XmlSerializer needs this parameterless constructor: it creates the object empty, then
        /// assigns each attribute through the property setters.
        /// </summary>
        public ConfigurationParamValue() { }


        /// <summary>
        /// Runs the seven- and six-argument constructors first, then sets ButtonAction, so every
        /// field is filled in one call.
        /// </summary>
        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string buttonAction) : this(id, title, description, value, showValueAs, icon, atlas)
        {
            ButtonAction = buttonAction;
        }


        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) : this(id, title, description, value, showValueAs, icon)
        {
            Atlas = atlas;
        }


        /// <summary>
        /// Base of the constructor chain; Atlas and ButtonAction stay null unless a longer overload
        /// or a setter assigns them.
        /// </summary>
        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            ID = id;
            Title = title;
            Description = description;
            Value = value;
            ShowValueAs = showValueAs;
            Icon = icon;
        }
        #endregion

        #region attributes XmlAttribute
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
                // Returns the stored text when it is non-empty, else Title, so with showValueAs ""
                // and title "Fast" the getter gives "Fast". XmlSerializer also reads through this
                // getter, so an option saved with an empty showValueAs is written out with its
                // title in that attribute.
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
        #endregion
    }
}
