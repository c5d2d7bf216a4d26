using System;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Configuration;
using TrainingManager;

// The project's exercise template: id, texts, the exercise parameters with their value domains, the session time,
// the scenery and the Training-Manager content. ExerciseTemplateDB reads and writes them as <ExercisesDB> files.
namespace TellaDor
{
    public interface IExerciseTemplate
    {
        string Id { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        string Scenery { get; set; }
        int ExerciseTime { get; set; }
        Param[] Parameters { get; set; }
        TmExercise TrainingManagerExercise { get; set; }
    }

    [Serializable]
    public class ExerciseTemplate : IExerciseTemplate
    {
        private string _scenery;

        public ExerciseTemplate()
        {
            Parameters = new Param[0];
        }

        public ExerciseTemplate(string id, string title, string description) : this()
        {
            Id = id;
            Title = title;
            Description = description;
            TrainingManagerExercise = new TmExercise();
        }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>The template's scenery; when not given, the first value of its SCENARIO parameter.</summary>
        [XmlAttribute]
        public string Scenery
        {
            get
            {
                if (!string.IsNullOrEmpty(_scenery) || Parameters == null)
                    return _scenery;
                Param scenario = Parameters.FirstOrDefault(p => p != null && p.key == "SCENARIO");
                return scenario == null ? _scenery : scenario.value;
            }
            set { _scenery = value; }
        }

        [XmlAttribute]
        public int ExerciseTime { get; set; }

        [XmlElement("Param")]
        public Param[] Parameters { get; set; }

        [XmlElement("TrainingManagerExercise")]
        public TmExercise TrainingManagerExercise { get; set; }
    }
}
