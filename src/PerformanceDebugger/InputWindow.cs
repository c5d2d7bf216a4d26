/*
 * Records presses of a fixed set of keys with timestamps and replays them as simulated OS key
 * events. An IMGUI panel starts and stops recording, loads a saved record by name, and plays it
 * once or in a loop. Update advances a shared clock while recording or playing and, during
 * recording, polls each mapped key. Playback is driven from PrintWindow, which calls Play each
 * time the window is drawn. The record list, playIndex and time are shared by recording, loading,
 * playback and the timeline display, so each mode resets them before it starts.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using WindowsInput;
using System;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public partial class InputWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 450);
        bool isRecording = false;
        bool isPlaying = false;
        int playIndex = 0;
        int nLoops = 0;
        bool doLoops = true;
        float time = 0;

        string fileName = "InputRecord";
        List<KeyTime> record = new List<KeyTime>();
        private Vector2 scroll = Vector2.zero;
        /// <summary>
        /// Filled in DoStart. Its keys are the only Unity keys polled while recording, and its
        /// values are the only codes kept on load, so a key must be added here before it can be
        /// recorded or replayed.
        /// </summary>
        private Dictionary<KeyCode, VirtualKeyCode> unityKeyToVirtualKey;

        [System.Serializable]
        struct KeyTime
        {
            public readonly VirtualKeyCode keyCode;
            public readonly float time;
            /// <summary>
            /// Left writable so that a Down entry can be turned into a Press after its key is
            /// released.
            /// </summary>
            public State state;

            public KeyTime(VirtualKeyCode keyCode, float time, State state)
            {
                this.keyCode = keyCode;
                this.time = time;
                this.state = state;
            }

            public override string ToString()
            {
                return $"{time:0.00}: {keyCode} {state}";
            }

            public enum State { Up, Down, Press }
        }
        /// <summary>
        /// In seconds: a key released within this time of its own latest entry is stored as one
        /// Press instead of a Down followed by an Up.
        /// </summary>
        const float thresholdHold = 0.5f;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            CreateDictionary();
        }

        void CreateDictionary()
        {
            unityKeyToVirtualKey = new Dictionary<KeyCode, VirtualKeyCode>
            {
                { KeyCode.Escape, VirtualKeyCode.ESCAPE },
                { KeyCode.UpArrow, VirtualKeyCode.UP },
                { KeyCode.DownArrow, VirtualKeyCode.DOWN },
                { KeyCode.LeftArrow, VirtualKeyCode.LEFT },
                { KeyCode.RightArrow, VirtualKeyCode.RIGHT },
                { KeyCode.Keypad5, VirtualKeyCode.NUMPAD5 },
                { KeyCode.Return, VirtualKeyCode.RETURN },
                { KeyCode.N, VirtualKeyCode.VK_N },
                { KeyCode.Q, VirtualKeyCode.VK_Q },
                { KeyCode.W, VirtualKeyCode.VK_W },
                { KeyCode.F12, VirtualKeyCode.F12 },
                { KeyCode.Alpha4, VirtualKeyCode.VK_4 },
                { KeyCode.Period, VirtualKeyCode.OEM_PERIOD },
                { KeyCode.Comma, VirtualKeyCode.OEM_COMMA }

            };
        }

        /// <summary>
        /// Playback is stopped before the list is cleared because StopPlaying reads the current
        /// entry.
        /// </summary>
        void StartRecording()
        {
            if (isPlaying) StopPlaying();
            isRecording = true;
            record.Clear();
            time = 0;
        }

        void Update()
        {
            if (!isRecording && !isPlaying) return;

            if (isRecording)
            {
                CheckInputToRecord();
            }
            // The same clock serves both modes, and Play compares it with each entry's time.
            time += Time.deltaTime;
        }

        void CheckInputToRecord()
        {
            // Because of the else, if a key goes down and up in the same frame, only the Down is
            // recorded.
            foreach (var pair in unityKeyToVirtualKey)
            {
                if (Input.GetKeyDown(pair.Key))
                {
                    AddToRecordKey(pair.Value, time, KeyTime.State.Down);
                }
                else if (Input.GetKeyUp(pair.Key))
                {
                    AddToRecordKeyOrChangeTheLast(pair.Value, time, KeyTime.State.Up);
                }
            }
        }

        void AddToRecordKey(VirtualKeyCode code, float t, KeyTime.State state)
        {
            record.Add(new KeyTime(code, t, state));
        }

        /// <summary>
        /// Example: Q goes down at 1.20 and up at 1.50. The last entry is Q at 1.20 and the gap is
        /// 0.30, which is under 0.5, so that entry becomes a single Press at 1.20. If Q were
        /// released at 1.90 instead, the gap of 0.70 would add a separate Up at 1.90. Only the key
        /// code and the gap are checked, not the state of the last entry.
        /// </summary>
        void AddToRecordKeyOrChangeTheLast(VirtualKeyCode code, float t, KeyTime.State state)
        {
            if (record.Count == 0)
            {
                record.Add(new KeyTime(code, t, state));
                return;
            }
            KeyTime lastKey = record.Last();
            float lastTime = lastKey.time;
            if (lastKey.keyCode == code && t - lastTime < thresholdHold)
            {
                lastKey.state = KeyTime.State.Press;
                // KeyTime is a struct, so the list returns a copy; the changed copy must be
                // written back or the edit is lost.
                record[record.Count - 1] = lastKey;
            }
            else
            {
                record.Add(new KeyTime(code, t, state));
            }
        }
        /// <summary>
        /// Each entry is read as a float time, then the key name and the state name as strings, in
        /// that order, until end of file. Entries whose key is not one of the mapped virtual keys
        /// are dropped.
        /// </summary>
        void LoadRecord()
        {
            if (isPlaying) StopPlaying();
            record.Clear();
            FileManager.FileReaderUtils.OpenFile(fileName, "pdir");
            while (!FileManager.FileReaderUtils.EndOfFile())
            {
                float t = FileManager.FileReaderUtils.ReadFloat();
                VirtualKeyCode code = EnumUtils.ParseEnum<VirtualKeyCode>(FileManager.FileReaderUtils.ReadString());
                KeyTime.State state = EnumUtils.ParseEnum<KeyTime.State>(FileManager.FileReaderUtils.ReadString());
                foreach (var validCode in unityKeyToVirtualKey.Values)
                {
                    if (validCode == code)
                    {
                        AddToRecordKey(code, t, state);
                        break;
                    }
                }
            }

            FileManager.FileReaderUtils.CloseFile();
        }

        /// <summary>
        /// Resets the clock and position but not nLoops, so the loop count survives when Play
        /// restarts playback through this method.
        /// </summary>
        void StartPlaying()
        {
            isPlaying = true;
            time = 0;
            playIndex = 0;
        }
        void StopPlaying()
        {
            // If the entry waiting to play is a release, it is sent now so that a key pressed
            // earlier is not left held down.
            if (record[playIndex].state == KeyTime.State.Up)
            {
                InputSimulator.SimulateKeyUp(record[playIndex].keyCode);
            }
            isPlaying = false;
            nLoops = 0;
        }

        void Play()
        {
            if (!isPlaying) return;
            KeyTime currentKey = record[playIndex];
            // At most one entry fires per call, so several entries that fall due at the same time
            // are sent on successive calls.
            if (time > currentKey.time)
            {
                switch (currentKey.state)
                {
                    case KeyTime.State.Down:
                        InputSimulator.SimulateKeyDown(currentKey.keyCode);
                        break;
                    case KeyTime.State.Up:
                        InputSimulator.SimulateKeyUp(currentKey.keyCode);
                        break;
                    case KeyTime.State.Press:
                        InputSimulator.SimulateKeyPress(currentKey.keyCode);
                        break;
                    default:
                        break;
                }
                if (++playIndex >= record.Count)
                {
                    if (doLoops)
                    {
                        StartPlaying();
                        nLoops++;
                    }
                    else
                    {
                        // Steps back to the last entry so that StopPlaying reads a valid index; if
                        // that entry is an Up, its release is sent a second time.
                        playIndex--;
                        StopPlaying();
                    }
                }
            }
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            fileName = GUILayout.TextField(fileName);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (!isRecording)
            {
                if (GUILayout.Button("Start Recording")) StartRecording();
            }
            else
            {
                if (GUILayout.Button("Stop Recording")) StopRecording();
            }
            if (GUILayout.Button("Load Record")) LoadRecord();
            GUILayout.EndHorizontal();

            PrintTimeline();

            GUILayout.BeginHorizontal();
            if (!isPlaying)
            {
                // The Play button appears only when the record has entries, because Play and
                // StopPlaying index into it.
                if (record.Any() && GUILayout.Button("Play")) StartPlaying();
            }
            else
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Stop")) StopPlaying();
                GUILayout.Label($"{time:00.00} - {nLoops}");
                doLoops = GUILayout.Toggle(doLoops, "Do loops");
                GUILayout.EndHorizontal();
            }
            GUILayout.EndHorizontal();

            // Playback advances from here, each time the window is drawn, not from Update.
            Play();

        }

        void PrintTimeline()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            for (int i = 0; i < record.Count; i++)
            {
                GUILayout.BeginHorizontal();
                GUI.contentColor = GetLineColor(i);
                GUILayout.Label(record[i].ToString());
                GUILayout.EndHorizontal();
            }
            // Reset so that later GUI drawing is not tinted with the last line's color.
            GUI.contentColor = Color.white;
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// During playback the entry at playIndex is the next one to fire, and it is shown green if
        /// it is a Press or blue if it is an Up. A Down turns green once it has fired and sits at
        /// playIndex - 1. Every other line is white.
        /// </summary>
        Color GetLineColor(int index)
        {
            if (isPlaying)
            {
                KeyTime key = record[index];
                if (key.state == KeyTime.State.Press && index == playIndex)
                {
                    return Color.green;
                }
                else if (key.state == KeyTime.State.Up && index == playIndex)
                {
                    return Color.blue;
                }
                else if (key.state == KeyTime.State.Down && index == playIndex - 1)
                {
                    return Color.green;
                }
            }

            return Color.white;
        }
    }
}
