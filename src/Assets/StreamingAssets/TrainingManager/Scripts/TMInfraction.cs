/*
 * Infraction record for XML, holding an Id and a Points value, both written as attributes; the
 * empty constructor lets XmlSerializer create instances.
 */
using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    [Serializable]
    public class TMInfraction
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("points")]
        public int Points { get; set; }

        public TMInfraction()
        {
            
        }

        public TMInfraction(string id, int points)
        {
            Id = id;
            Points = points;
        }
    }
}
