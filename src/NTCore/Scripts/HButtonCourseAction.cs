/*
 * Course entry button. ApplyData fills its CourseInfo from a TellaDor.Course. When data is sent,
 * it copies that info into a new teaching-plan screen data object stored in the PlayMaker global
 * "gCourseInfo". Selecting the button publishes the course info on the event hub.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;

public class HButtonCourseAction : HFsmEventButton
{

	
    [SerializeField]
    protected CourseInfo courseData;

    protected override void SendData(PlayMakerFSM playMakerFsm)
    {
		// A new ScriptableObject is created on every send; it is placed in the FSM global only if
		// that global exists.
		HUDTeachingPlanScreenData courseScreenData = ScriptableObject.CreateInstance<HUDTeachingPlanScreenData>();

		courseScreenData.course.ID = courseData.ID;
		courseScreenData.course.Name = courseData.Name.text;
		courseScreenData.course.Description = courseData.Description;
		courseScreenData.course.Exercise = courseData.Exercises;

		FsmObject fsmObject = FsmVariables.GlobalVariables.GetFsmObject("gCourseInfo");

		// If the global is missing, the data is not stored anywhere.
		if (ObjectUtil.IsNotNull(fsmObject))
			fsmObject.Value = courseScreenData;
    }

    public override void ProcessOnSelect()
    {
        eventHUB.Publish(courseData);
    }

    public override void ApplyData(object data)
    {
		// A direct cast: an object of another type throws InvalidCastException, while null reaches
		// the check below and leaves the button unchanged.
		TellaDor.Course _course = (TellaDor.Course)data;

        if (_course == null) return;

        courseData.Name.text = _course.Name;
        courseData.ID = _course.ID;
		courseData.Description = _course.Description;
		courseData.Exercises = _course.Exercise;
    }

	protected override void SetValues()
	{
	}


    /// <summary>
    /// Hides object.ToString with a static method that returns the type name, which lets callers
    /// get it without an instance.
    /// </summary>
    public static new string ToString()
    {
		return typeof(HButtonCourseAction).ToString();
    }
}
