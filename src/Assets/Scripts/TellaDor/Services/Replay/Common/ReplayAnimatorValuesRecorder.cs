using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

// The project's recorders and players of named animator parameters (pedestrians, passengers, sand in a bucket):
// every parameter is kept as a float (a bool as 0/1, an int as its value) and the list is written each time one
// changes.
namespace TellaDor.Services.Replay
{
    public enum ReplayAnimatorValueKind
    {
        Float,
        Bool,
        Int
    }

    public struct ReplayAnimatorValue
    {
        public string Name;
        public ReplayAnimatorValueKind Kind;

        public ReplayAnimatorValue(string name, ReplayAnimatorValueKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public float Read(Animator animator)
        {
            switch (Kind)
            {
                case ReplayAnimatorValueKind.Bool: return animator.GetBool(Name) ? 1f : 0f;
                case ReplayAnimatorValueKind.Int: return animator.GetInteger(Name);
                default: return animator.GetFloat(Name);
            }
        }

        public void Apply(Animator animator, float value)
        {
            switch (Kind)
            {
                case ReplayAnimatorValueKind.Bool: animator.SetBool(Name, value > 0.5f); break;
                case ReplayAnimatorValueKind.Int: animator.SetInteger(Name, Mathf.RoundToInt(value)); break;
                default: animator.SetFloat(Name, value); break;
            }
        }
    }

    public abstract class ReplayAnimatorValuesRecorder : ReplayBaseRecorder
    {
        private Animator animator;
        private ReplayMultipleAnimationFloatData recorded;

        protected abstract Animator FindAnimator();
        protected abstract ReplayAnimatorValue[] Values { get; }

        protected override void Init()
        {
            animator = FindAnimator();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
            recorded = Current();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            recorded = Current();
            recorded.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return !recorded.Equals(Current());
        }

        private ReplayMultipleAnimationFloatData Current()
        {
            List<float> status = new List<float>(Values.Length);
            foreach (ReplayAnimatorValue value in Values)
                status.Add(animator == null ? 0f : value.Read(animator));
            return new ReplayMultipleAnimationFloatData(status);
        }
    }

    public abstract class ReplayAnimatorValuesPlayer : ReplayBasePlayer<ReplayMultipleAnimationFloatData>
    {
        private Animator animator;

        protected abstract Animator FindAnimator();
        protected abstract ReplayAnimatorValue[] Values { get; }

        public override void InitPlayer()
        {
            animator = FindAnimator();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleAnimationFloatData data = new ReplayMultipleAnimationFloatData(Values.Length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            if (animator == null)
                return;
            List<float> status = RecordData.Get(index).Status;
            for (int i = 0; i < status.Count && i < Values.Length; i++)
                Values[i].Apply(animator, status[i]);
        }
    }
}
