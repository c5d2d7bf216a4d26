using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class PerfDebuggerTests
    {
        private const string Menu = "Performance Debugger";

        // Job (performance debugger): in the running program F12 shows the menu, whose toggles open its windows; a click
        // on the quality window's "+" and a drag of its shadow slider change the settings, and the FPS window logs FPS
        // and memory to CSV files (Temp/FpsMemory) until it is closed. Before F12 the menu takes no click.
        [Fact]
        public void F12MenuOpensWindowsThatApplyTheUsersChanges()
        {
            string cwd = Directory.GetCurrentDirectory();
            (int level, float shadows) = (QualitySettings.qualityLevel, QualitySettings.shadowDistance);
            try
            {
                Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("perf").FullName);
                StartTests.Boot(TestData.Folder);
                GUIUser.Click("QualitySettings", Menu);
                Player.Run(2);
                Assert.Null(Object.FindObjectOfType<FENVENIA.PerformanceDebugger.Windows.QualitySettingsWindow>());

                Input.SetKey(KeyCode.F12, true);
                Player.Run(1);
                Input.SetKey(KeyCode.F12, false);
                GUIUser.Click("QualitySettings", Menu);
                GUIUser.Click("FPS", Menu);
                Player.Run(1);
                GUIUser.Click("+", "QualitySettingsWindow");
                GUIUser.Slide("Shadow distance", 320f, "QualitySettingsWindow");
                Player.Run(30);
                GUIUser.Click("FPS", Menu);
                Player.Run(1);

                Assert.Equal((level + 1, 320f), (QualitySettings.qualityLevel, QualitySettings.shadowDistance));
                string[] fps = File.ReadAllLines("Temp/FpsMemory/FpsLog.csv"), memory = File.ReadAllLines("Temp/FpsMemory/MemoryLog.csv");
                Assert.Equal("Current;Average;", fps[0]);
                Assert.True(fps.Length > 3 && memory.Length > 3);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                QualitySettings.shadowDistance = shadows;
                QualitySettings.SetQualityLevel(level, true);
            }
        }

        // The FPS window's fixed time field cleared by the user (as while typing a new value) keeps the fixed time, and the
        // rest of the window still takes the user's typing and clicks in the same pass: the target FPS is set.
        [Fact]
        public void FpsWindowWithItsFixedTimeFieldClearedStillSetsTheTargetFps()
        {
            string cwd = Directory.GetCurrentDirectory();
            (float fixedTime, int target) = (Time.fixedDeltaTime, Application.targetFrameRate);
            try
            {
                Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("perf").FullName);
                StartTests.Boot(TestData.Folder);
                Input.SetKey(KeyCode.F12, true);
                Player.Run(1);
                Input.SetKey(KeyCode.F12, false);
                GUIUser.Click("FPS", Menu);
                Player.Run(1);
                GUIUser.TypeText("Fixed Time", "", "FPSWindow");
                GUIUser.TypeText("Fixed Time", "45", "FPSWindow"); // the target FPS field follows with no label of its own
                GUIUser.Click("Set Target FPS", "FPSWindow");
                Player.Run(1);
                GUIUser.Click("FPS", Menu);
                Player.Run(1);

                Assert.Equal((fixedTime, 45), (Time.fixedDeltaTime, Application.targetFrameRate));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                (Time.fixedDeltaTime, Application.targetFrameRate) = (fixedTime, target);
            }
        }

        // Job (performance debugger, antialiasing window): opened over a camera whose post-process layer has none of the
        // optional antialiasing components, the window applies its mode to the layer with no exception.
        [Fact]
        public void AntialiasingWindowAppliesItsModeToALayerWithoutOptionalComponents()
        {
            StartTests.Boot(TestData.Folder);
            var camera = new GameObject("PostProcessCamera");
            camera.AddComponent<Camera>();
            var layer = camera.AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
            var exceptions = new List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
            Application.logMessageReceived += log;
            Input.SetKey(KeyCode.F12, true);
            Player.Run(1);
            Input.SetKey(KeyCode.F12, false);
            GUIUser.Click("Antialiasing", Menu);
            Player.Run(3);
            Application.logMessageReceived -= log;
            Object.DestroyImmediate(camera);

            Assert.Empty(exceptions);
            Assert.Equal(UnityEngine.Rendering.PostProcessing.PostProcessLayer.Antialiasing.TemporalAntialiasing, layer.antialiasingMode);
        }
    }
}
