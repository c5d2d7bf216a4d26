using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using TellaDor;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrainingManagerEditorTests
    {
        // The TM start (Application.xml naming the TM product, as `-Configuration_ProductModel TM` does); the project's container.
        internal static DiContainer BootTrainingManager()
        {
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace(
                "key=\"Configuration_ProductModel\" value=\"ObrirexCar\"", "key=\"Configuration_ProductModel\" value=\"TM\""));
            return StartTests.Boot(data);
        }

        // Job 1 (editor), from the TM start, through the menu view's buttons and fields as the host's clicks and typing reach
        // them: on a new exercise the wizard's Next with an empty title stays on its first page and shows the required-fields
        // popup; the title and description typed there, a preview image chosen from the file panel (shown on the page), the
        // vehicle clicked on the next page's toggles, duration, a locution and a goal are saved (.tm, .loc, the image in the
        // exercise's images, .zip), then, after another new one (back on the page's default vehicle), reopened from the file
        // panel with all of these back and the wizard on its next page; saved and reopened again, it keeps its vehicle.
        // The wizard shows one page at a time, the banner naming it; its close shows its popup with a title and a question.
        [Fact]
        public void ExerciseCreatedInTheEditorIsSavedAndReopened()
        {
            DiContainer project = BootTrainingManager();
            var dialog = project.Resolve<TMDialogManager>();
            var menu = dialog.GetComponent<TMConfigMenu>();
            var tm = project.Resolve<TrainingManagerEditorGlobalService>();

            GlobalExerciseParamsController page = dialog.GlobalExerciseParams;
            Button next = dialog.WizardPagesController.NextButton;
            string Shown() => string.Join(",", dialog.WizardPagesController.Pages.Where(p => p.Enabled).Select(p => p.name))
                + " " + dialog.transform.Find("Wizard/PageTitle").GetComponent<TMPro.TextMeshProUGUI>().text;

            menu.CreateExerciseTemplate();
            menu.ConfigParams(true);
            dialog.WizardPagesController.Activate();
            next.onClick.Invoke();
            Assert.Equal("StartPage ", Shown());
            Assert.True(dialog.transform.Find("RequiredFieldsPopup").gameObject.activeSelf);
            page.TitleInputField.text = "Parking";
            page.SetTitle();
            page.DescriptionInputField.text = "Park between the cones";
            page.SetDescription();
            string image = Path.Combine(Application.dataPath, "../preview.png");
            File.WriteAllBytes(image, new Texture2D(4, 2).EncodeToPNG());
            SFB.StandaloneFileBrowser.Answer = new[] { image };
            dialog.OpenFileList(1);
            var clock = Stopwatch.StartNew();
            while (!page.PreviewImage.gameObject.activeSelf && clock.Elapsed.TotalSeconds < 10) { Thread.Sleep(10); Player.Run(1); }
            Assert.Equal(4, page.PreviewImage.sprite.texture.width);
            Assert.False(page.PreviewImagePlaceholder.activeSelf);
            next.onClick.Invoke();
            Assert.Equal("VehiclePage Bienvenido 1/3: Vehículo", Shown());
            Toggle actros = dialog.transform.Find("VehiclePage/Vehicle/VehicleOptions/MERCEDES_ACTROS_TRAILER").GetComponent<Toggle>();
            Toggle rigid = dialog.transform.Find("VehiclePage/Vehicle/VehicleOptions/RIGID_TRUCK").GetComponent<Toggle>();
            actros.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            actros.GetComponent<ExerciseToggle>().OnPointerClick();
            Assert.False(rigid.isOn);
            next.onClick.Invoke();
            Assert.Equal("TimePage Bienvenido 2/3: Duración", Shown());
            dialog.WizardPagesController.PreviousButton.onClick.Invoke();
            Assert.Equal("VehiclePage Bienvenido 1/3: Vehículo", Shown());
            dialog.transform.Find("TimePage/15min").GetComponent<Toggle>().isOn = true;
            dialog.LocutionAlias.text = "loc_hello";
            dialog.LocutionText.text = "Hola";
            dialog.StoreLocution();
            dialog.GoalAlias.text = "goal_park";
            dialog.GoalText.text = "Aparca entre los conos";
            dialog.GoalCount.text = "2";
            dialog.StoreGoal();
            menu.SaveExerciseTemplate();
            string path = Path.Combine(tm.ExercisePath, tm.Exercise.Id + ".tm");
            Assert.True(File.Exists(tm.ExercisePath + ".zip"));
            Assert.True(File.Exists(Path.Combine(tm.ExercisePath, "images/preview.png")));

            menu.CreateExerciseTemplate();
            Assert.Equal((true, false, "RIGID_TRUCK"), (rigid.isOn, actros.isOn, tm.GetExerciseParam("VEHICLE_TYPE")));
            SFB.StandaloneFileBrowser.Answer = new[] { path };
            dialog.OpenFileList(0);

            Assert.Equal(("Parking", "Park between the cones", 900), (page.TitleInputField.text, page.DescriptionInputField.text, tm.Exercise.ExerciseTime));
            Assert.Equal(4, page.PreviewImage.sprite.texture.width);
            Assert.Equal(new[] { "MERCEDES_ACTROS_TRAILER" }, tm.Exercise.Parameters.Single(p => p.key == "VEHICLE_TYPE").values);
            Assert.True(actros.isOn);
            Assert.Equal("Hola", tm.GetLocution("loc_hello").Text);
            TMGoal goal = Assert.Single(tm.DataSources.SelectedGoals);
            Assert.Equal(("goal_park", 2, "Aparca entre los conos"), (goal.Alias, goal.Repetitions, goal.Text));
            Assert.False(dialog.transform.Find("StartPage").gameObject.activeSelf);
            menu.SaveExerciseTemplate();
            dialog.OpenFileList(0);
            Assert.Equal(new[] { "MERCEDES_ACTROS_TRAILER" }, tm.Exercise.Parameters.Single(p => p.key == "VEHICLE_TYPE").values);
            dialog.WizardPagesController.ShowClosePopup();
            Assert.True(dialog.transform.Find("ClosePopup").gameObject.activeSelf);
            Assert.Equal(("Salir", "¿Salir del editor? Lo que no se haya guardado se perderá"), (dialog.transform.Find("ClosePopup/CloseTitle").GetComponent<TMPro.TextMeshProUGUI>().text,
                dialog.transform.Find("ClosePopup/CloseSubtitle").GetComponent<TMPro.TextMeshProUGUI>().text));
            Directory.Delete(Path.GetFullPath(Path.Combine(Application.dataPath, "../..")), true);
        }

        // A trigger handed back to the editor's triggers manager (as TriggerController.Restore does on undo) replaces the
        // stored one's settings, its visibility among them.
        [Fact]
        public void TriggerSetAgainTakesAllItsSettings()
        {
            var triggers = new TrainingManagerEditorTriggersManager();
            triggers.Init(new ExerciseTemplate { TrainingManagerExercise = new TmExercise() });
            int id = triggers.AddOrModify("Trigger", Vector3.zero, Vector3.zero, Vector3.one);

            triggers.SetItem(new TMTrigger { Id = id, Name = "Gate", Enabled = true, Visible = false, HaloType = 2 });

            TMTrigger stored = triggers.GetItem(id);
            Assert.Equal(("Gate", true, false, 2), (stored.Name, stored.Enabled, stored.Visible, stored.HaloType));
        }
    }
}
