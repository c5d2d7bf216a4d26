/*
 * Plain data classes that XmlSerializer turns into XML for an exercise's resources, scripts, spawn
 * points and triggers. Scalars and names are written as attributes, while Unity Vector3 values
 * become child elements holding their x, y and z fields. TMSpawnPoint and TMTrigger each create
 * their own TMScript list along with the object, so a new instance never has a null Scripts list.
 * TMScript defines equality by value, so list searches can match a separate copy. TMObject has no
 * members.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace TrainingManager
{
    [Serializable]
    public class TMResource
    {

        [XmlAttribute("id")]
        public int Id { get; set; }
        [XmlAttribute("type")]
        public int Type { get; set; }


        [XmlAttribute("path")]
        public string Path { get; set; }

        [XmlAttribute("checksum")]
        public string Checksum { get; set; }

        [XmlAttribute("startingitem")]
        public bool StartingItem { get; set; }

        [XmlAttribute("alias")]
        public string Alias { get; set; }

        // The resource kinds as the int held in Type.
        public static class TMResourceType
        {
            public const int Video = (int)ResourceType.Video;
        }
    }

    [Serializable]
    public class TMScript
    {
        [XmlAttribute("method")]
        public string MethodName { get; set; }

        [XmlAttribute("filename")]
        public string FileName { get; set; }

        [XmlAttribute("folder")]
        public string Folder { get; set; }

        /// <summary>
        /// Two scripts are equal when method name, file name and folder all match as strings, and a
        /// null or non-TMScript argument gives false. List&lt;T&gt; members such as Contains,
        /// IndexOf and Remove use this test.
        /// </summary>
        public override bool Equals(object other)
        {
            if(!(other is TMScript)) return false;
            var script = other as TMScript;
            return script.MethodName == MethodName && script.FileName ==FileName && script.Folder == Folder;  
        }
    }

    [Serializable]
    public class TMSpawnPoint
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Written as a position element with x, y and z children taken from the Vector3 fields.
        /// </summary>
        [XmlElement("position")]
        public Vector3 Position { get; set; }

        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        [XmlAttribute("initialSpawnPoint")]
        public bool InitialSpawnPoint { get; set; }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Written as a scripts element with one script child per entry.
        /// </summary>
        [XmlArray("scripts")]
        [XmlArrayItem("script", Type = typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();
    }

    [Serializable]
    public class TMTrigger
    {
        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("position")]
        public Vector3 Position { get; set; }

        [XmlElement("angle")]
        public Vector3 Angle { get; set; }

        [XmlElement("size")]
        public Vector3 Size { get; set; }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        [XmlAttribute("visible")]
        public bool Visible { get; set; }

        /// <summary>
        /// Stored as a plain int, and its values are given no meaning here.
        /// </summary>
        [XmlAttribute("haloType")]
        public int HaloType { get; set; }

        [XmlArray("scripts")]
        [XmlArrayItem("script", Type = typeof(TMScript))]
        public List<TMScript> Scripts { get; set; } = new List<TMScript>();
    }

    [Serializable]
    public class TMObject
    {
        public TMObject()
        {
        }
    }
}
