using System;
using System.Xml.Serialization;

// The project's teaching plan of a student as the login answer brings it: the courses, each with its exercises (id,
// name, description, kind and the mark obtained). The main menu offers the teaching plan when there is a course.
namespace TellaDor
{
    [Serializable]
    public class Exercises
    {
        [XmlElement("Course")]
        public Course[] Course;

        public bool IsTeachingPlan()
        {
            return Course != null && Course.Length > 0;
        }

        [Serializable]
        public class Exercise
        {
            [XmlAttribute("id")] public string ID;
            [XmlAttribute("name")] public string Name;
            [XmlAttribute("description")] public string Description;
            [XmlAttribute("type")] public string Type;
            [XmlAttribute("calification")] public string Calification;
        }
    }

    [Serializable]
    public class Course
    {
        [XmlAttribute("id")] public string ID;
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("description")] public string Description;
        [XmlElement("Exercise")] public Exercises.Exercise[] Exercise;
    }

    /// <summary>The free practice a student may do (the login answer names it when it is allowed).</summary>
    [Serializable]
    public class FreeExercise
    {
        [XmlAttribute("id")] public string ID;
        [XmlAttribute("name")] public string Name;
    }

    public static class FreeExerciseExtensions
    {
        /// <summary>True when the login answer allows a free practice.</summary>
        public static bool IsFreeExercise(this FreeExercise freeExercise)
        {
            return freeExercise != null;
        }
    }
}
