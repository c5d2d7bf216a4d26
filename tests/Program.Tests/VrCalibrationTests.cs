using System.IO;
using System.Linq;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class VrCalibrationTests
    {
        // Job (VR with no headset: GlobalVRService, SceneVRService): the debugger's VR calibration window saves the cockpit
        // pieces' places (Temp/calibration.vrc beside the data folder); when the scene's VR service starts, with no headset
        // and the Leap rig off in the configuration, it reads them back: a saved piece takes its place, another keeps its own.
        [Fact]
        public void SceneVrServiceWithoutHeadsetGivesPiecesTheirSavedCalibration()
        {
            string data = TestData.Copy();
            Directory.CreateDirectory(Path.Combine(data, "../Temp"));
            StartTests.Boot(data);
            DiContainer scene = Object.FindObjectsOfType<SceneContext>().Single(c => c.gameObject.scene.name == "SimulationScene").Container;
            CalibrableObject wheel = Piece(scene, CalibrableObject.CalibrablePiece.Wheel, new Vector3(0.25f, 1.1f, -0.4f));

            Input.SetKey(KeyCode.F12, true);
            Player.Run(1);
            Input.SetKey(KeyCode.F12, false);
            GUIUser.Click("VRCalibration", "Performance Debugger");
            Player.Run(1);
            GUIUser.Click("Save Current Calibration", "VRCalibrationWindow");
            Player.Run(1);
            wheel.transform.localPosition = Vector3.zero;
            CalibrableObject throne = Piece(scene, CalibrableObject.CalibrablePiece.Throne, new Vector3(0f, 0.5f, -1.2f));
            var vr = scene.Resolve<ISceneVRService>();
            vr.InitializeInScene(null);

            var global = scene.Resolve<IGlobalVRService>();
            Assert.True(vr.IsServiceReady);
            Assert.False(global.IsVR() || global.UsesLeapMotion());
            Assert.Null(GameObject.Find("LeapRig(Clone)"));
            Assert.Equal(new Vector3(0.25f, 1.1f, -0.4f), wheel.transform.localPosition);
            Assert.Equal(new Vector3(0f, 0.5f, -1.2f), throne.transform.localPosition);
        }

        // A cockpit piece of the scene, injected by the scene's container as the vehicle's prefab is.
        private static CalibrableObject Piece(DiContainer scene, CalibrableObject.CalibrablePiece piece, Vector3 place)
        {
            var go = new GameObject(piece.ToString());
            go.transform.localPosition = place;
            var calibrable = go.AddComponent<CalibrableObject>();
            calibrable.piece = piece;
            scene.InjectGameObject(go);
            return calibrable;
        }
    }
}
