/*
 * Exercise entry button. ApplyData copies an Exercise's name, ID and description into its
 * ExerciseInfo and sets the type icon and the pass/fail marks. When data is sent, the exercise ID
 * goes into the context service as "ExerciseID". Selecting the button publishes the info on the
 * event hub.
 */
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.HUD;
using TellaDor.Services;

public class HButtonExerciseAction : HFsmEventButton
{

    [Inject]
    IContextService _contextService;

    [SerializeField]
    protected ExerciseInfo exerciseData;

    protected override void SendData(PlayMakerFSM playMakerFsm)
    {
        _contextService.SetVariableValue("ExerciseID", exerciseData.ID);
    }

    public override void ProcessOnSelect()
    {
        eventHUB.Publish(exerciseData);
    }

    public override void ApplyData(object data)
    {
		TellaDor.Exercises.Exercise _exercise = (TellaDor.Exercises.Exercise)data;

        if (_exercise == null) return;

        exerciseData.Name.text = _exercise.Name;
        exerciseData.ID = _exercise.ID;
        exerciseData.Description = _exercise.Description;

        // A Type of "0" hides the type icon. No other value turns it back on here.
        if (_exercise.Type.Equals("0")) exerciseData.Type.enabled = false;

        // The grade string is parsed as an integer, so a non-numeric grade throws FormatException.
        // For example, "3" shows the passed mark, "0" shows the not-passed mark, and "-1" or null
        // shows neither.
        if (ObjectUtil.IsNotNull(_exercise.Calification) && int.Parse(_exercise.Calification) >= 0)
        {
            exerciseData.PassedCalification.enabled = int.Parse(_exercise.Calification) > 0;
            exerciseData.NoPassedCalification.enabled = !exerciseData.PassedCalification.enabled;
        }
        else
        {
            exerciseData.PassedCalification.enabled = false;
            exerciseData.NoPassedCalification.enabled = false;
        }
    }

	protected override void SetValues()
	{
	}
    
    public static new string ToString()
    {
		return typeof(HButtonExerciseAction).ToString();
    }
}
