/*
 * Base for replay recorders that write to an in-memory stream. InitRecorder creates the stream,
 * writes the recorder ID as a short, runs the subclass setup and default data, and marks the
 * recorder initialized. AddRecorder creates the component through the container and either
 * destroys it or configures and initializes it. Record writes a frame index plus the subclass
 * payload when a frame is needed. OnDestroy disposes, notifies listeners and closes the stream.
 */
using System;
using System.IO;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace TellaDor.Services.Replay
{
    public abstract class ReplayBaseRecorder : MonoBehaviour, IReplayRecorder
    {
        protected enum RecordStatus
        {
            NotReady,
            Ready,
        }

        /// <summary>
        /// Rate per second
        /// </summary>
        public int Rate { get; protected set; }
        /// <summary>
        /// Multiplied by 1000 to give the stream's initial capacity, so the default of 4 reserves
        /// 4000 bytes.
        /// </summary>
        public int MemoryReservationInKiloBytes { get; protected set; }
        public abstract RecorderID ID { get; }
        protected int lastIndex;

        BinaryWriter writer;
        MemoryStream memoryStream;
        public MemoryStream RecordStream
        {
            get
            {
                return memoryStream;
            }
        }

        public event Action<IReplayRecorder> OnDispose;

        protected BinaryWriter Writer
        {
            get
            {
                return writer;
            }

        }

        bool firstFrame = true;
        protected bool FirstFrame
        {
            get
            {
                return firstFrame;
            }
        }

        protected RecordStatus Status { get; set; }
        bool initialized = false;
        protected abstract void WriteDefaultData();
        protected abstract void Init();

        public void InitRecorder()
        {
            // Status must be Ready for NeedToRecord to pass; this class never sets it back to
            // NotReady.
            Status = RecordStatus.Ready;
            InitWriter();
            Writer.Write((short)ID);
            Init();
            WriteDefaultData();
            initialized = true;
        }

        /// <summary>
        /// Starts a fresh stream with the ID, but unlike InitRecorder it runs no setup or default
        /// data and leaves the recorder uninitialized.
        /// </summary>
        protected void WriteID()
        {
            InitWriter();
            Writer.Write((short)ID);
        }

        protected void InitWriter()
        {
            memoryStream = new MemoryStream(MemoryReservationInKiloBytes * 1000);
            writer = new BinaryWriter(memoryStream);
        }

        public void Record(int index)
        {
            // lastIndex is updated on every call, including frames that are not written.
            lastIndex = index;
            if(!NeedToRecord(index))
                return;
            Writer.Write(index);
            DoRecord();
            firstFrame = false;
        }

        public bool NeedToRecord(int index)
        {
            // The first frame seen while Ready is always written; later frames depend on
            // HasToRecord.
            return Status == RecordStatus.Ready && (firstFrame || HasToRecord());                
        }

        protected abstract void DoRecord();
        protected abstract bool HasToRecord();
        public abstract bool ShouldAddRecorder();

        protected virtual void Dispose()
        {
        }

        void OnDestroy()
        {
            // A recorder that never ran InitRecorder, such as one discarded by AddRecorder, skips
            // disposal, notification and closing.
            if (!initialized)
                return;
            Dispose();
            if (OnDispose.IsNotNull())
                OnDispose(this);
            CloseRecorder();
        }

        public virtual void DefaultConfiguration()
        {
            Rate = 4;
            MemoryReservationInKiloBytes = 4;
        }

        public static bool AddRecorder<T>(GameObject go, DiContainer container) where T : MonoBehaviour, IReplayRecorder
        {
            T rec;
            return AddRecorder<T>(go, container, out rec);
        }
        public static bool AddRecorder<T>(GameObject go, DiContainer container, out T recorder) where T : MonoBehaviour, IReplayRecorder
        {
            recorder = container.InstantiateComponent<T>(go);
            // The check runs on the newly created component, so it can look at sibling components.
            // A false result destroys the recorder and returns null.
            if (!recorder.ShouldAddRecorder())
            {
                recorder.enabled = false;
                GameObject.Destroy(recorder);
                recorder = null;
                return false;
            }
            else
            {
                // Must run before InitRecorder, because the stream capacity is read from
                // MemoryReservationInKiloBytes.
                recorder.DefaultConfiguration();
                recorder.InitRecorder();
                return true;
            }
        }

        void CloseRecorder()
        {
            Writer.Flush();
            Writer.Close();
            RecordStream.Flush();
            RecordStream.Close();
        }
    }
}
