using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Guid = System.Guid;

namespace TrainingManager {
    [Serializable]
    public class TMAsset : TMObject
    {

        /// <summary>
        /// Common Asset Attributes
        /// </summary>

        [XmlAttribute("id")]
        public int Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// prefab
        /// </summary>
        [XmlAttribute("prefab")]
        public string Prefab { get; set; }

        /// <summary>
        /// guid
        /// </summary>
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// Position
        /// </summary>
        [XmlElement("position")]
        public Vector3 Position { get; set; }

        /// <summary>
        /// Angle
        /// </summary>
        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        /// <summary>
        /// Size
        /// </summary>
        [XmlElement("size")]
        public Vector3 Size { get; set; }

        /// <summary>
        /// Enabled
        /// </summary>
        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// scripts
        /// </summary>
		[XmlArray("scripts"),
			XmlArrayItem("script", typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();
    }
}
