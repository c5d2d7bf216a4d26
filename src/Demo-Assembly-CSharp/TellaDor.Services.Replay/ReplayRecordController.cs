/*
 * Records one GameObject's replay into an in-memory binary buffer. The constructor writes a header
 * of the object's RegistrableIdentity GUID and InstanceID. It then runs ReplayResolver and groups
 * the enabled ReplayBaseRecorder components by Rate. Record(index) drives each group whose rate
 * key MathUtils.IsMultipleOf accepts for that index. A recorder's bytes are appended, followed by
 * an int -1 marker, either when it disposes or when ToFile finishes the stream. ToFile then writes
 * a short -2 and copies the whole buffer to the caller's writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Registry;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayRecordController
    {
        private GameObject replayGo;
        /// <summary>
        /// Parallel to recorders: recorders[i] holds every recorder whose Rate equals
        /// recorderKeys[i].
        /// </summary>
        private readonly List<int> recorderKeys = new List<int>();
        private readonly List<List<IReplayRecorder>> recorders = new List<List<IReplayRecorder>>();

        private MemoryStream memoryStream;
        private BinaryWriter writer;

        public ReplayRecordController(GameObject replayGo, DiContainer container, bool PI = false)
        {
            this.replayGo = replayGo;
            // The writer must exist before the header is written, and resolution runs before
            // LoadRecorders reads the recorder components.
            InitWriter();
            WriteGoBaseInfo();
            if (PI)
                ReplayResolver.RecordResolvePI(replayGo, container);
            else
                ReplayResolver.RecordResolve(replayGo, container);
            LoadRecorders(replayGo);
        }

        public void Record(int index)
        {
            var recordKey = 0;

            for (var i = 0; i < recorderKeys.Count; i++)
            {
                recordKey = recorderKeys[i];
                if (!MathUtils.IsMultipleOf(index, recordKey))
                    continue;

                for (var j = 0; j < recorders[i].Count; j++)
                {
                    recorders[i][j].Record(index);
                }
            }
        }

        public void ToFile(BinaryWriter file, bool close = true)
        {
            // FinishStream must run before ToArray, or the remaining recorder blocks and the end
            // marker would be missing from the copied bytes.
            FinishStream();
            file.Write(memoryStream.ToArray());
            if (close)
                Close();
        }

        private void LoadRecorders(GameObject replayGo)
        {
            var recorder = replayGo.GetComponents<ReplayBaseRecorder>();
            for (var i = 0; i < recorder.Length; i++)
            {
                // Disabled recorders are neither grouped nor subscribed, so nothing of theirs
                // reaches the stream.
                if (recorder[i].enabled == false)
                    continue;

                if (!recorderKeys.Contains(recorder[i].Rate))
                {
                    recorderKeys.Add(recorder[i].Rate);
                    recorders.Add(new List<IReplayRecorder>());
                }

                // Subscribing lets a recorder that is disposed early flush its bytes into the
                // buffer right away.
                recorder[i].OnDispose += OnDisposeRecorder;
                recorders[recorderKeys.IndexOf(recorder[i].Rate)].Add(recorder[i]);
            }
        }

        private void InitWriter()
        {
            memoryStream = new MemoryStream();
            writer = new BinaryWriter(memoryStream);
        }

        private void WriteGoBaseInfo()
        {
            var registry = replayGo.GetComponent<RegistrableIdentity>();
            writer.Write(registry.GUID);
            writer.Write(registry.InstanceID);
        }

        private void OnDisposeRecorder(IReplayRecorder recorder)
        {
            FinishRecorder(recorder.RecordStream);
            // The recorder is removed after its bytes are written, so FinishStream does not write
            // it a second time.
            recorders[recorderKeys.IndexOf(recorder.Rate)].Remove(recorder);
        }

        private void FinishRecorder(MemoryStream stream)
        {
            writer.Write(stream.ToArray());
            // The int -1 ends each recorder's block.
            writer.Write(-1);
        }

        private void FinishStream()
        {
            foreach (var recorderList in recorders)
            {
                foreach (var recorder in recorderList)
                {
                    // Each recorder is unsubscribed before its block is written, so a later
                    // dispose cannot append a duplicate.
                    recorder.OnDispose -= OnDisposeRecorder;
                    FinishRecorder(recorder.RecordStream);
                }
            }
            // The short -2 marks the end of the whole stream, after all recorder blocks.
            writer.Write((short)-2);
        }

        private void Close()
        {
            // Once closed, the writer and stream references are dropped, so this controller cannot
            // write again.
            replayGo = null;
            writer.Flush();
            writer.Close();
            memoryStream.Flush();
            memoryStream.Close();

            writer = null;
            memoryStream = null;
        }
    }
}
