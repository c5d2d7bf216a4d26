// The project's teaching plan as the school server sends it in the login reply: the student's courses, each with
// its exercises (id, name, description, type "0"/"1" and the calification obtained, "-1" when not done).
using System.Xml.Serialization;

namespace TellaDor
{
    public class Exercises
    {
        [XmlElement("Course")]
        public Course[] Course;

        /// <summary>The student follows a teaching plan when the server sent at least one course.</summary>
        public bool IsTeachingPlan()
        {
            return Course != null && Course.Length > 0;
        }

        public class Exercise
        {
            public string ID;
            public string Name;
            public string Description;
            public string Type;
            public string Calification;
        }
    }

    public class Course
    {
        public string ID;
        public string Name;
        public string Description;

        [XmlElement("Exercise")]
        public Exercises.Exercise[] Exercise;
    }
}
