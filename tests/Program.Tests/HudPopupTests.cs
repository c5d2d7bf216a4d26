using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // The licence refusal shows its popup. Booted as the start does, the login FSM's
    // CheckSimAction asks SimFleet (Cerberus's stand-in refuses); its Error state shows the stored popup data with
    // the default popup (GUIServiceShowPopupAction with no prefab id), which opens on the main monitor.
    public class HudPopupTests
    {
        [Fact]
        public void LicenceRefusalOpensTheDefaultBlockPopupWithTheErrorCodeAndText()
        {
            DiContainer project = StartTests.Boot(TestData.Folder);
            var go = new GameObject("LoginFSM");
            var fsm = go.AddComponent<PlayMakerFSM>();
            fsm.Fsm.Variables.GetFsmObject("popupData");
            var checkSim = fsm.Fsm.AddState("CheckSim");
            checkSim.AddAction<CheckSimAction>(action =>
            {
                (action.eventContinue, action.eventError) = (FsmEvent.GetFsmEvent("Continue"), FsmEvent.GetFsmEvent("Error"));
                (action.storeSimulatorInfo, action.storeInteropResultsIn) = (new FsmObject(), new FsmObject("popupData"));
            });
            checkSim.AddTransition("Error", "Error").AddTransition("Continue", "Menu");
            fsm.Fsm.AddState("Error").AddAction<GUIServiceShowPopupAction>(action =>
            {
                action.popupData = new FsmVar { variableName = "popupData" };
                action.showAcceptButton = true;
            });
            fsm.Fsm.AddState("Menu");
            go.AddComponent<FsmInjector>();
            project.InjectGameObject(go);
            Player.Run(2);

            Assert.Equal("Error", fsm.Fsm.ActiveStateName);
            var popup = Object.FindObjectsOfType<SimplePopup>().Single();
            Assert.Equal("ERROR: 32.1", popup.titleLabel.text);
            Assert.False(string.IsNullOrEmpty(popup.messageLabel.text));
            Assert.True(popup.acceptButton.activeSelf);
            Assert.False(popup.cancelButton.activeSelf);
        }
    }
}
