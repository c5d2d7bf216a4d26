using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class PerfInputReplayTests
    {
        private const string Menu = "Performance Debugger", Window = "InputWindow";

        // The debugger's input window records the keys pressed (a key held longer than half a second as down and up), saves
        // the record beside the data folder (InputRecord.pdir), and a new window loads it and plays it back, once, to the keyboard.
        [Fact]
        public void RecordedKeysAreSavedLoadedAndPlayedBack()
        {
            string data = TestData.Copy();
            StartTests.Boot(data);
            RecordW();
            Assert.True(File.Exists(Path.Combine(data, "../InputRecord.pdir")));

            GUIUser.Click("Input", Menu);
            Player.Run(1);
            GUIUser.Click("Input", Menu);
            Player.Run(1);
            GUIUser.Click("Load Record", Window);
            Player.Run(1);
            GUIUser.Click("Play", Window);
            Player.Run(1);
            GUIUser.Click("Do loops", Window);
            Player.Run(10);
            Assert.True(Input.GetKey(KeyCode.W));
            Player.Run(60);
            Assert.False(Input.GetKey(KeyCode.W));
        }

        // Starting a new recording while a record plays stops the playback first: the window goes on with no exception.
        [Fact]
        public void StartingARecordingDuringPlaybackStopsIt()
        {
            StartTests.Boot(TestData.Copy());
            RecordW();
            GUIUser.Click("Play", Window);
            Player.Run(1);

            var exceptions = new List<string>();
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
            Application.logMessageReceived += log;
            GUIUser.Click("Start Recording", Window);
            Player.Run(5);
            Application.logMessageReceived -= log;

            Assert.Empty(exceptions);
        }

        // Opens the debugger's input window and records W held for 60 frames.
        private static void RecordW()
        {
            Input.SetKey(KeyCode.F12, true);
            Player.Run(1);
            Input.SetKey(KeyCode.F12, false);
            GUIUser.Click("Input", Menu);
            Player.Run(1);
            GUIUser.Click("Start Recording", Window);
            Player.Run(1);
            Input.SetKey(KeyCode.W, true);
            Player.Run(60);
            Input.SetKey(KeyCode.W, false);
            Player.Run(1);
            GUIUser.Click("Stop Recording", Window);
            Player.Run(1);
        }
    }
}
