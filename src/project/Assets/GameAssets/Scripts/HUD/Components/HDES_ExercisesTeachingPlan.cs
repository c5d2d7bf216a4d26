using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_ExercisesTeachingPlan: the Inspector-filled references of its HUD component (HCOM_ExercisesTeachingPlan),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_ExercisesTeachingPlan : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;
        public Button BackButton;
    }
}
