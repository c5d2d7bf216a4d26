using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

// Replay of passengers: whether a passenger is shown, which of its pieces (its direct children) are shown, and its
// type (a handicapped passenger's animator has Handicap set).
namespace TellaDor.Services.Replay
{
    public class ReplayPassengerActiveRecorder : ReplayStatesRecorder
    {
        public override RecorderID ID => RecorderID.PASSENGER_ACTIVE;

        protected override List<bool> CurrentStates()
        {
            return new List<bool> { gameObject.activeSelf };
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<Passenger>());
        }
    }

    public class ReplayPassengerActivePlayer : ReplayStatesPlayer
    {
        public override void InitPlayer() { }

        protected override void ApplyStates(List<bool> states)
        {
            if (states.Count > 0 && gameObject.activeSelf != states[0])
                gameObject.SetActive(states[0]);
        }
    }

    public class ReplayPassengerPiecesRecorder : ReplayStatesRecorder
    {
        public override RecorderID ID => RecorderID.PASSENGER_PIECES;

        protected override List<bool> CurrentStates()
        {
            List<bool> states = new List<bool>();
            foreach (Transform piece in transform)
                states.Add(piece.gameObject.activeSelf);
            return states;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<Passenger>()) && transform.childCount > 0;
        }
    }

    public class ReplayPassengerPiecesPlayer : ReplayStatesPlayer
    {
        public override void InitPlayer() { }

        protected override void ApplyStates(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(states[i]);
        }
    }

    public class ReplayPassengerTypeRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.PASSENGER_TYPE;

        protected override void Init() { }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)GetComponent<Passenger>().Type);
        }

        protected override void DoRecord() { }

        protected override bool HasToRecord()
        {
            return false;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<Passenger>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }

    public class ReplayPassengerTypePlayer : ReplayBasePlayer<ReplayEmptyData>
    {
        public PassengerType Type { get; private set; }

        public override void InitPlayer() { }

        public override void LoadDefaultData(BinaryReader reader)
        {
            Type = (PassengerType)reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            while (reader.ReadInt32() != -1) { }
        }

        public override void FinishInitialization()
        {
            Animator animator = GetComponentInChildren<Animator>(true);
            if (ObjectUtil.IsNotNull(animator))
                animator.SetBool("Handicap", Type == PassengerType.Handicapped);
        }

        public override void Play(int index) { }
    }
}
