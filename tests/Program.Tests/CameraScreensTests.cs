using System.Collections.Generic;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using static ScreenConfiguration;

namespace Program.Tests
{
    public class CameraScreensTests
    {
        // Job (screens and displays, GlobalCameraService): the product's screen configuration ("Default" for the
        // shipped simulator product, not VR) is read from Resources; three screens on one display share it side by
        // side, each camera drawing its third, and the panorama is as wide as the three screens together.
        [Fact]
        public void ThreeScreensOnOneDisplayShareItInThirds()
        {
            string savedData = Player.DataPath;
            try
            {
                IConfiguration configuration = TrainingManagerExerciseTests.ShippedConfiguration();
                Player.ResourcesPath = Directory.CreateTempSubdirectory("screens").FullName;
                File.WriteAllText(Path.Combine(Player.ResourcesPath, "Default.json"),
                    "{\"screens\":[" + Screen("Left") + "," + Screen("Main") + "," + Screen("Right") + "]}");
                Object.DestroyImmediate(Resources.Load<ScreensConfiguration>("Default")); // an earlier load's asset
                var (vr, _) = Fake.Pair<IGlobalVRService>();
                var container = new DiContainer();
                container.BindInstance(configuration);
                container.BindInstance(vr);
                var screens = new GameObject("GlobalCameraService").AddComponent<GlobalCameraService>();
                container.Inject(screens);
                screens.GlobalInitialization();

                Assert.False(screens.IsMultiDisplay());
                Camera right = screens.GetCamera(0, MDCameraType.GAME);
                screens.SetViewportRect(right, ScreenPosition.Right);
                screens.SetDisplay(right, ScreenPosition.Right);
                Assert.Equal(new Rect(2f / 3f, 0f, 1f / 3f, 1f), right.rect);
                Assert.Equal(0, right.targetDisplay);
                Assert.Equal(5760f, screens.FullWidth(new List<ScreenPosition> { ScreenPosition.Left, ScreenPosition.Main, ScreenPosition.Right }));
                Object.Destroy(screens.gameObject);
            }
            finally
            {
                Object.DestroyImmediate(Resources.Load<ScreensConfiguration>("Default"));
                Player.ResourcesPath = null;
                Player.DataPath = savedData;
            }
        }

        private static string Screen(string position) =>
            "{\"name\":\"" + position + "\",\"displayIndex\":0,\"resolution\":{\"x\":1920,\"y\":1080},\"screenPosition\":" +
            (int)System.Enum.Parse<ScreenPosition>(position) + "}";
    }
}
