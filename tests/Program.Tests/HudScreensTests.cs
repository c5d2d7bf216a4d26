using System.Linq;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Screens: booted as the start does, every screen GUIManagerConfig lists opens on the GUI service with
    // the data its FSM hands it, its HCOM_ components built from their descriptors by DescriptorsToHandler.xml and
    // the widgets they create from DefaultParameters.xml; every popup the code names opens.
    public class HudScreensTests
    {
        [Fact]
        public void EveryNamedScreenAndPopupOpensWithItsComponentsAndWidgets()
        {
            var gui = StartTests.Boot(TestData.Folder).Resolve<IGUIService>();
            var course = new Course { ID = "C1", Name = "Course", Exercise = new[] { new Exercises.Exercise { ID = "E1", Name = "Exercise", Type = "1", Calification = "1" } } };
            var menuData = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            (menuData.FreeExercise, menuData.Exercises) = (new FreeExercise(), new Exercises { Course = new[] { course } });
            var planData = ScriptableObject.CreateInstance<HUDTeachingPlanScreenData>();
            planData.course = course;
            var screens = new (string, object, System.Type[])[]
            {
                ("EmptyScreen", null, new System.Type[0]), ("SplashScreen", null, new System.Type[0]), ("LoginByCPFScreen", null, new System.Type[0]),
                ("ResultsScreen", null, new System.Type[0]), ("LoginScreen", null, new[] { typeof(HCOM_LoginMenu) }),
                ("MainMenuScreen", menuData, new[] { typeof(HCOM_MainMenu) }), ("ConfigurationScreen", null, new[] { typeof(HCOM_Configuration) }),
                ("FreePracticeScreen", menuData, new[] { typeof(HCOM_ExerciseParameters), typeof(HWID_ExerciseParamHUnselectableButton), typeof(HButtonCourseAction) }),
                ("TeachingPlanScreen", planData, new[] { typeof(HCOM_ExercisesTeachingPlan), typeof(HButtonExerciseAction) }),
                ("InteropInterludeScreen", null, new[] { typeof(HCOM_Interlude) }),
            };
            foreach (var (id, data, components) in screens)
            {
                gui.ChangeScreen(id, data);
                var screen = ((AbstractStateMachineGUIService)gui).CurrentScreen as AbstractHScreen;
                Assert.True(screen != null, id);
                foreach (System.Type component in components) Assert.True(screen.GetComponentInChildren(component) != null, id + " " + component);
            }
            gui.ShowMessage(new InterludeMessageData("interlude_loading_scenery"));
            Assert.NotEqual("", Object.FindObjectOfType<HCOM_Interlude>().GetComponent<HDES_Interlude>().messageLabel.text);
            foreach (string popup in new[] { "DefaultBlockPopupPrefab", "DefaultBlockSmallPopupPrefab", "InterludePopupPrefab", "MonitorSettingsPrefab", "ExerciseConfirmationPopup" })
            {
                var popupData = ScriptableObject.CreateInstance<ExerciseParamsPopupData>();
                popupData.Params = new System.Collections.Generic.Dictionary<string, string>();
                Assert.NotNull(gui.ShowPopup(popupData, popup));
            }
        }
    }
}
