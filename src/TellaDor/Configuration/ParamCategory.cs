/*
 * Describes one category by its id, title, icon and atlas strings. Each is kept in a
 * Unity-serialized private field and mapped by XmlSerializer to an attribute of the same name. No
 * constructor is declared, so the compiler-supplied parameterless one lets XmlSerializer create
 * instances and fill them through the setters.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Object that represents a category
    /// </summary>
    [Serializable]
    public class ParamCategory
    {
        #region variables
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _icon;
        [SerializeField]
        private string _atlas;
        #endregion

        #region attributes XmlAttribute
        /// <summary>
        /// The property is named Id here, while the option classes use ID; both map to the
        /// lowercase id attribute.
        /// </summary>
        [XmlAttribute("id")]
        public string Id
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
        #endregion
    }
}
