using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

// Replay of an object's colour: the main colour of the material of the object's own renderer.
namespace TellaDor.Services.Replay
{
    public class ReplayMaterialRecorder : ReplayBaseRecorder
    {
        private Renderer target;
        private ReplayColorData recorded;

        public override RecorderID ID => RecorderID.MATERIAL;

        protected override void Init()
        {
            target = GetComponent<Renderer>();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            recorded = new ReplayColorData(target.material.color);
            recorded.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ObjectUtil.IsNull(recorded) || !recorded.Equals(new ReplayColorData(target.material.color));
        }

        public override bool ShouldAddRecorder()
        {
            Renderer renderer = GetComponent<Renderer>();
            return ObjectUtil.IsNotNull(renderer) && ObjectUtil.IsNotNull(renderer.sharedMaterial);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
        }
    }

    public class ReplayMaterialPlayer : ReplayBasePlayer<ReplayColorData>
    {
        private Renderer target;

        public override void InitPlayer()
        {
            target = GetComponent<Renderer>();
        }

        public override void LoadDefaultData(System.IO.BinaryReader reader) { }

        public override void Play(int index)
        {
            if (ObjectUtil.IsNull(target))
                return;
            Color color = RecordData.Get(index).Value;
            if (target.material.color != color)
                target.material.color = color;
        }
    }
}
