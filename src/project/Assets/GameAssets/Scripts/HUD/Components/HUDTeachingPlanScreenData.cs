using UnityEngine;

// The project's teaching plan screen data (a course button fills it): the chosen course and its exercises.
namespace TellaDor.HUD
{
    public class HUDTeachingPlanScreenData : ScriptableObject
    {
        public Course course = new Course();
    }
}
