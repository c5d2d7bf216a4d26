/*
 * Holds one result parameter keyed through BaseParam, with display attributes (title, description,
 * icon, atlas, color) and two separate lists of ResultsParamValue. The add, remove and clear
 * methods edit Values. The lookups GetValue and GetDescriptionById search only OriginalValues,
 * which changes only through its setter. A lookup therefore finds nothing until OriginalValues has
 * been assigned, whatever Values contains.
 */
using TellaDor.Services;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ResultsParam : BaseParam
    {
        [SerializeField]
        private string _title; //titulo del parámetro
        [SerializeField]
        private string _description; //descripción del parámetro
        [SerializeField]
        private string _icon;
        [SerializeField]
        private string _atlas;
        [SerializeField]
        private string _color;
        [SerializeField]
        private List<ResultsParamValue> _values = new List<ResultsParamValue>(); //Valores del parámetro
        /// <summary>
        /// This field has no SerializeField, so Unity does not keep it with the object; it starts
        /// empty and is filled only through the OriginalValues setter.
        /// </summary>
        private List<ResultsParamValue> _originalValues = new List<ResultsParamValue>();

        #region constructors
        public ResultsParam() { }

        public ResultsParam(string key, string value) : base(key, value) { }


        public ResultsParam(string key, string value, string title, string description) : this(key, value)
        {
            Title = title;
            Description = description;
        }

        public ResultsParam(string key, string value, string title, string description, string atlas) : this(key, value, title, description)
        {
            Atlas = atlas;
        }
        #endregion

        #region atributos XmlAttribute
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

        [XmlAttribute("color")]
        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Values and OriginalValues copy in both directions: the getters return new arrays, and
        /// the setters build new lists and throw ArgumentNullException on a null array. The
        /// ResultsParamValue objects themselves are shared.
        /// </summary>
        public ResultsParamValue[] Values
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

        public ResultsParamValue[] OriginalValues
        {
            get
            {
                return _originalValues.ToArray();
            }
            set
            {
                _originalValues = value.ToList();
            }
        }
        #endregion


        /// <summary>
        /// Empties only Values; OriginalValues, and so the lookups, are untouched.
        /// </summary>
        public void ClearValues()
        {
            _values.Clear();
        }


        public void AddValue(ResultsParamValue resultsParamValue)
        {
            _values.Add(resultsParamValue);
        }


        /// <summary>
        /// Skips the insert when Values already holds an entry with the same ID, so two calls with
        /// ID "7" add one entry; the single-object AddValue above does no such check.
        /// </summary>
        public void AddValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string category)
        {
            if (!ContainsValue(id))
                _values.Add(new ResultsParamValue(id, title, description, value, showValueAs, icon, atlas, category));
        }

        private bool ContainsValue(string id)
        {
            // Compares IDs with case-sensitive ordinal equality and returns at the first hit; an
            // entry whose ID is null throws NullReferenceException.
            foreach (ResultsParamValue v in _values)
            {
                if (v.ID.Equals(id))
                    return true;
            }
            return false;
        }

        public void RemoveValue(ResultsParamValue resultsParamValue)
        {
            _values.Remove(resultsParamValue);
        }


        /// <summary>
        /// Get Value by ID.
        /// </summary>
        /// <param name="val">ID</param>
        /// <returns>The param if exists, else null</returns>
        public ResultsParamValue GetValue(string val)
        {
            // Scans OriginalValues in order and pads each stored ID to at least three digits
            // before comparing, so val must be given padded. Stored "1" becomes "001" and matches
            // "001" but not "1", while "620" stays "620". A stored ID that is not an integer makes
            // int.Parse throw FormatException when the scan reaches it. Returns null when nothing
            // matches.
            ResultsParamValue p = null;
            bool found = false;
            for (int i = 0; i < _originalValues.Count && !found; i++)
            {
                ResultsParamValue aux = _originalValues[i];
                if (int.Parse(aux.ID).ToString("000") == val) //possible format: 1, 000, 12, 620...
                {
                    p = aux;
                    found = true;
                }
            }
            return p;
        }


        /// <summary>
        /// Get Value description by ID. Return null if does not exist.
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>The description</returns>
        public string GetDescriptionById(string id)
        {
            // Uses the same three-digit match as GetValue and returns that entry's Description. A
            // null result means either no match or a matching entry with no description.
            string descId = null;

            bool found = false;
            for (int i = 0; i < _originalValues.Count && !found; i++)
            {
                ResultsParamValue aux = _originalValues[i];
                if (int.Parse(aux.ID).ToString("000").Equals(id))
                {
                    descId = aux.Description;
                    found = true;
                }
            }

            return descId;
        }
    }
}
