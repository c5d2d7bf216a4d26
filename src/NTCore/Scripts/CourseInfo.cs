using System;
using TellaDor;
using UnityEngine.UI;

// The project's course button data (HButtonCourseAction): the course's label, id, description and exercises.
[Serializable]
public class CourseInfo
{
    public Text Name;
    public string ID;
    public string Description;
    public Exercises.Exercise[] Exercises;
}
