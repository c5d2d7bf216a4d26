/*
 * Describes one selectable item: its id, title, description, value, display text, icon, atlas and
 * category. It is saved as XML attributes and also as Unity-serialized private fields. Each
 * property just wraps its field, except ShowValueAs, which falls back to the title when no display
 * text is set. The constructors chain, so each longer overload first sets everything the shorter
 * one sets. CloneLocalized builds a copy whose title, description and value have been passed
 * through a localization service.
 */
using TellaDor.Services;
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Object that represents a item value to be shown in dropDowns, buttons, toggles and sliders
    /// </summary>
    [Serializable]
    public class ResultsParamValue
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
        private string _miniIcon;
        [SerializeField]
        private string _atlas;
        [SerializeField]
        private string _category;
        #endregion


        #region constructors
        /// <summary>
        /// XmlSerializer needs this parameterless constructor. All fields start as null.
        /// </summary>
        public ResultsParamValue() { }


        /// <summary>
        /// The atlas and category stay null unless one of the longer overloads is used.
        /// </summary>
        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            ID = id;
            Title = title;
            Description = description;
            Value = value;
            ShowValueAs = showValueAs;
            MiniIcon = icon;
        }


        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) : this(id, title, description, value, showValueAs, icon)
        {
            Atlas = atlas;
        }


        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string category) : this(id, title, description, value, showValueAs, icon, atlas)
        {
            Category = category;
        }
        #endregion

        /// <summary>
        /// Create a copy with localized title and description
        /// </summary>
        /// <param name="localization">localization service to get title and description</param>
        /// <returns></returns>
        public ResultsParamValue CloneLocalized(ILocalizationService localization)
        {
            // Passes the raw _showValueAs, not the ShowValueAs property. An unset display text
            // therefore stays unset in the copy and falls back to the copy's localized title.
            // ShowValueAs, MiniIcon, Atlas and Category are not localized.
            return new ResultsParamValue(ID, localization.Get(Title), localization.Get(Description), localization.Get(Value), _showValueAs, MiniIcon, Atlas, Category);
        }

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
                // Example: if _showValueAs is "" and the title is "Speed", this returns "Speed".
                // Because XmlSerializer reads this getter, saving writes the title into the
                // showValueAs attribute when no display text was set.
                return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs;
            }
            set
            {
                _showValueAs = value;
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
        #endregion
    }
}
