/*
 * Records frame rate, memory and render readings from the AFPSCounter held by
 * PerformanceDebuggerManager into semicolon-separated CSV files under Temp/FpsMemory. DoStart
 * opens six writers, a continuous log and a snapshot log for each of the three measures, writes
 * their headers, and then starts three coroutines that each append a line every 0.1 seconds. Take
 * Snapshot or F12 adds one line to each snapshot log. DoEnd stops the coroutines before closing
 * the writers, so no coroutine writes to a closed stream. The window can also set
 * Time.fixedDeltaTime and Application.targetFrameRate.
 */
using System;
using System.Collections;
using System.IO;
using CodeStage.AdvancedFPSCounter;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class FPSWindow : BaseWindow
    {
        private Vector2 windowSize = new Vector2(300, 250);

        /// <summary>
        /// This is a relative path, so it resolves against the process working directory.
        /// </summary>
        private const string Folder = "Temp/FpsMemory";
        private AFPSCounter afps;

        private StreamWriter fpsStream;
        private StreamWriter fpsSnapStream;
        private StreamWriter renderStream;
        private StreamWriter renderSnapStream;
        private StreamWriter memoryStream;
        private StreamWriter memorySnapStream;

        private int targetFPS = 24;

        /// <summary>
        /// Each line has two fields and a trailing separator, so readings of 60 and 59.5 become
        /// "60;59.5;".
        /// </summary>
        private string format = "{0};{1};";
        /// <summary>
        /// A single WaitForSeconds instance is shared by all three logging coroutines.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(0.1f);
        
        protected override Vector2 WindowSize()
        {
            return windowSize;
        }

        protected override void DoStart()
        {
            if (!Directory.Exists(Folder))
                Directory.CreateDirectory(Folder);

            afps = FindObjectOfType<PerformanceDebuggerManager>().afps;

            // StreamWriter with a path overwrites any existing file, so each run starts with fresh
            // logs.
            fpsStream = new StreamWriter(Folder + "/FpsLog.csv");
            fpsSnapStream = new StreamWriter(Folder + "/FpsSnapshotLog.csv");
            memoryStream = new StreamWriter(Folder + "/MemoryLog.csv");
            memorySnapStream = new StreamWriter(Folder + "/MemorySnapshotLog.csv");
            renderStream = new StreamWriter(Folder + "/RenderLog.csv");
            renderSnapStream = new StreamWriter(Folder + "/RenderSnapshotLog.csv");

            WriteHeaders();

            StartCoroutine(Write(fpsStream, FpsLine));
            StartCoroutine(Write(memoryStream, MemoryLine));
            StartCoroutine(Write(renderStream, RenderLine));
        }

        protected override void DoEnd()
        {
            // The coroutines are stopped before the writers close so none of them can write to a
            // closed stream.
            StopAllCoroutines();
            fpsStream.Close();
            memoryStream.Close();
            renderStream.Close();
            fpsSnapStream.Close();
            memorySnapStream.Close();
            renderSnapStream.Close();
        }

        private void WriteHeaders()
        {
            WriteLine(fpsStream, string.Format(format, "Current", "Average"));
            WriteLine(fpsSnapStream, string.Format(format, "Current", "Average"));
            WriteLine(memoryStream, string.Format(format, "Current", "Total"));
            WriteLine(memorySnapStream, string.Format(format, "Current", "Total"));
            WriteLine(renderStream, string.Format(format, "Last", ""));
            WriteLine(renderSnapStream, string.Format(format, "Last", ""));
        }

        private IEnumerator Write(StreamWriter writer, Func<string> lineAction)
        {
            while (true)
            {
                // Each loop waits before writing, so the first data line appears about 0.1 seconds
                // after DoStart.
                yield return waitTime;
                WriteLine(writer, lineAction());
            }
        }

        private void WriteLine(StreamWriter writer, string line)
        {
            // StreamWriter buffers its output, so lines may reach the file only when the writer
            // flushes or is closed in DoEnd.
            writer.WriteLine(line);
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Recording...");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Fixed Time");
            float fixedTime;
            if (Single.TryParse(GUILayout.TextField(Time.fixedDeltaTime.ToString()), out fixedTime))
                Time.fixedDeltaTime = fixedTime;
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Take Snapshot") || Input.GetKeyDown(KeyCode.F12))
                TakeSnapshot();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            int parsedFPS;
            // The typed value is stored first and becomes the frame-rate target only when the
            // button below is pressed.
            if (Int32.TryParse(GUILayout.TextField(targetFPS.ToString()), out parsedFPS))
                targetFPS = parsedFPS;
            if (GUILayout.Button("Set Target FPS"))
                Application.targetFrameRate = targetFPS;
            GUILayout.EndHorizontal();
        }

        private void TakeSnapshot()
        {
            WriteLine(fpsSnapStream, FpsLine());
            WriteLine(memorySnapStream, MemoryLine());
            WriteLine(renderSnapStream, RenderLine());
        }

        private string FpsLine()
        {
            return string.Format(format, afps.fpsCounter.LastValue, afps.fpsCounter.LastAverageValue);
        }

        private string MemoryLine()
        {
            return string.Format(format, afps.memoryCounter.LastAllocatedValue, afps.memoryCounter.LastTotalValue);
        }

        private string RenderLine()
        {
            // The empty second field keeps render lines at two columns, matching the "Last;;"
            // header.
            return string.Format(format, afps.fpsCounter.LastRenderValue, "");
        }
    }
}
