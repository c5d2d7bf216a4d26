using System;
using UnityEngine.UI;

// The project's exercise button data (HButtonExerciseAction): the exercise's label, id and description, the icon of
// its kind, and the passed/not passed marks.
[Serializable]
public class ExerciseInfo
{
    public Text Name;
    public string ID;
    public string Description;
    public Image Type;
    public Image PassedCalification;
    public Image NoPassedCalification;
}
