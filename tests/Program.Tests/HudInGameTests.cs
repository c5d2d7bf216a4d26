using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // In-game panels: in the loaded exercise the exercise FSM's ChangeScreen("InGameScreen") builds the
    // panels from their descriptors with the scene's services. An indication (a locution's message) shows its text,
    // the infractions bar the service's counts, the load panel the cargo the bus carries; the free practice has no
    // licence points nor goals, and this product no observer panel: those panels hide.
    public class HudInGameTests
    {
        [Fact]
        public void InGamePanelsFollowTheExercise()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            var gui = scene.Resolve<IGUIService>();
            gui.ChangeScreen("InGameScreen");
            gui.ShowMessage("lack_of_fuel");
            scene.Resolve<IDataBusService>().Write(DataBusKey.CargoFillRate, 0.42f);
            Player.Run(2);

            var indications = Object.FindObjectOfType<HDES_IG_IndicationsPanel>();
            Assert.Equal(("Sin combustible", 1f), (indications.indicationText.text, indications.indicationBody.alpha));
            Assert.Equal("x0", Object.FindObjectOfType<HDES_IG_InfractionsBar>().counterInfraction.text);
            var load = Object.FindObjectOfType<HDES_IG_LoadPanel>().DumperInGamePanel.DumperCargoPercent;
            Assert.Equal((1f, 1f, 0f), (load.NumbersTen[4].color.a, load.NumbersUnit[2].color.a, load.NumbersUnit[3].color.a));
            Assert.False(Object.FindObjectOfType<HDES_IG_DriverLicensePanel>(true).gameObject.activeSelf);
            Assert.False(Object.FindObjectOfType<HDES_IG_GoalsPanel>(true).gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<HDES_IG_ObserverPanel>(true));
        }
    }
}
