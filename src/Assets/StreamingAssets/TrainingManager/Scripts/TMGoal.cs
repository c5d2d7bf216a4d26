/*
 * Goal record for XML: Alias and Repetitions become attributes, XmlIgnore keeps Text out, and the
 * empty constructor lets XmlSerializer create instances.
 */
using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    [Serializable]
    public class TMGoal
    {
        [XmlAttribute("alias")]
        public string Alias;

        [XmlAttribute("repetitions")]
        public int Repetitions { get; set; }

        [XmlIgnore]
        public string Text;

        public TMGoal()
        {
            
        }

        public TMGoal(string goalAlias, int goalRepetitions)
        {
            Alias = goalAlias;
            Repetitions = goalRepetitions;
        }
    }
}
