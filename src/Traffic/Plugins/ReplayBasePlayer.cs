/*
 * Base for replay players that read a recorder's stream into a timeline of typed data, held in a
 * collection that is destroyed with the component.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public abstract class ReplayBasePlayer<T> : MonoBehaviour, IReplayPlayer where T : DataTypes.ReplayBaseData, new()
    {
        ReplayDataCollection<T> record = new ReplayDataCollection<T>();
        protected ReplayDataCollection<T> RecordData
        {
            get
            {
                return record;
            }
        }

        public abstract void InitPlayer();

        public virtual void FinishInitialization()
        { }

        public virtual void Pause()
        {
        }

        public virtual void Unpause()
        {
        }

        public abstract void Play(int index);

        public abstract void LoadDefaultData(BinaryReader reader);

        /// <summary>
        /// The stream holds the default data, then pairs of a frame index and a T record, ending
        /// with an index of -1; lastIndex then closes the timeline. For example, 5, data, 9, data,
        /// -1 stores entries at frames 5 and 9.
        /// </summary>
        public virtual void LoadData(BinaryReader reader, int lastIndex )
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                T data = new T();
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        void OnDestroy()
        {
            // The collection is destroyed before the subclass hook runs.
            record.Destroy();
            DoDestroy();
        }

        protected virtual void DoDestroy()
        {       
        }
    }
}
