using System.IO;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class SchoolSystemCheckTests
    {
        // The start-up FSM's SystemCheckAction on the services the start binds: the installation check's answer
        // (SystemCheckWS) decides between going on and the error popup.
        private static PlayMakerFSM Check(string dataFolder)
        {
            var project = StartTests.Boot(dataFolder);
            var go = new GameObject("SystemCheckFSM");
            var fsm = go.AddComponent<PlayMakerFSM>();
            FsmState check = fsm.Fsm.AddState("Check");
            check.AddAction<SystemCheckAction>(a =>
                (a.eventContinue, a.eventError, a.storeInteropResultsIn) = (FsmEvent.GetFsmEvent("Login"), FsmEvent.GetFsmEvent("Error"), new FsmObject("Popup")));
            check.AddTransition("Login", "Login").AddTransition("Error", "Error");
            fsm.Fsm.AddState("Login");
            fsm.Fsm.AddState("Error");
            go.AddComponent<FsmInjector>();
            project.InjectGameObject(go);
            Player.Run(2);
            return fsm;
        }

        // Job 4: this machine's installation passes and the flow goes on; an installation whose product the check
        // cannot read is refused with a code above 1, which stops the flow at the popup titled with it.
        [Fact]
        public void PassingCheckGoesOnAndARefusedOneStopsAtThePopup()
        {
            Assert.Equal("Login", Check(TestData.Folder).Fsm.ActiveStateName);

            string copy = TestData.Copy();
            string product = Path.Combine(copy, "configuration", "products", "product_config_ObrirexCar.xml");
            File.WriteAllText(product, File.ReadAllText(product).Replace("\"Product_Id\" value=\"1\"", "\"Product_Id\" value=\"one\""));
            PlayMakerFSM refused = Check(copy);

            Assert.Equal("Error", refused.Fsm.ActiveStateName);
            var popup = (PopUpData)refused.Fsm.Variables.GetFsmObject("Popup").Value;
            Assert.EndsWith(".5117", popup.title);
        }
    }
}
