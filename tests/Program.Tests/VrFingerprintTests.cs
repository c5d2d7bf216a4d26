using HutongGames.PlayMaker;
using TellaDor.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class VrFingerprintTests
    {
        // Job (fingerprint reader, NitgenFingerprintService): with no reader's program present (Data/Fingerprint), the
        // login FSM's ReadFingerprintAction asks the running program's service for a fingerprint and is told of the
        // failure, so the FSM leaves by its error event and no fingerprint is kept.
        [Fact]
        public void AbsentReaderSendsTheFsmToItsErrorEvent()
        {
            DiContainer project = StartTests.Boot(TestData.Folder);
            var go = new GameObject("FingerprintFSM");
            var fsm = go.AddComponent<PlayMakerFSM>();
            FsmState read = fsm.Fsm.AddState("Read");
            read.AddAction<ReadFingerprintAction>(action =>
            {
                (action.EventSuccess, action.EventError) = (FsmEvent.GetFsmEvent("Read"), FsmEvent.GetFsmEvent("Error"));
                (action.FingerprintFIR, action.Fingerprint64WSQ, action.FingerprintBase64JPG) = (new FsmString(), new FsmString(), new FsmString());
            });
            read.AddTransition("Read", "Done").AddTransition("Error", "Error");
            fsm.Fsm.AddState("Done");
            fsm.Fsm.AddState("Error");
            go.AddComponent<FsmInjector>();
            project.InjectGameObject(go);

            Player.Run(1);

            Assert.Equal("Error", fsm.Fsm.ActiveStateName);
            Assert.Null(project.Resolve<IFingerprintService>().SocratesFingerprint);
        }
    }
}
