using System.IO;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class VrCalibrationTests
    {
        // Job (VR calibration, GlobalVRService): the calibration saved beside the data folder (Temp/calibration.vrc,
        // "piece;x;y;z" a line, as VRCalibrationWindow writes it) gives each calibrated cockpit piece its position;
        // a piece not calibrated answers the invalid position.
        [Fact]
        public void CalibratedPiecesTakeTheirSavedPositions()
        {
            var saved = Player.DataPath;
            try
            {
                string root = Directory.CreateTempSubdirectory("vr").FullName;
                Player.DataPath = Directory.CreateDirectory(Path.Combine(root, "Data")).FullName;
                Directory.CreateDirectory(Path.Combine(root, "Temp"));
                File.WriteAllLines(Path.Combine(root, "Temp", "calibration.vrc"), new[]
                {
                    $"{(int)CalibrableObject.CalibrablePiece.Wheel};{0.25f};{1.1f};{-0.4f}",
                    $"{(int)CalibrableObject.CalibrablePiece.Throne};{0f};{0.5f};{-1.2f}",
                });

                var vr = new GlobalVRService();
                vr.LoadCalibration();

                Assert.Equal(new Vector3(0.25f, 1.1f, -0.4f), vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Wheel));
                Assert.Equal(new Vector3(0f, 0.5f, -1.2f), vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Throne));
                Assert.Equal(CalibrableObject.INVALID_POSITION, vr.GetCalibratedPosition(CalibrableObject.CalibrablePiece.Handlers));
            }
            finally
            {
                Player.DataPath = saved;
            }
        }
    }
}
