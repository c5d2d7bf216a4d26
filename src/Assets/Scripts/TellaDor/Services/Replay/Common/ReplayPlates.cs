using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

// Replay of a vehicle's number plates: the plate row drawn for it (PlateDescriptor's pivots), recorded once, as the
// wheel pivots are.
namespace TellaDor.Services.Replay
{
    public class ReplayPlatesRecorder : ReplayBaseRecorder
    {
        private PlateDescriptor descriptor;

        public override RecorderID ID => RecorderID.PLATES;

        protected override void WriteDefaultData() { }

        protected override void Init()
        {
            descriptor = GetComponent<PlateDescriptor>();
        }

        protected override void DoRecord()
        {
            new ReplayEnumData(descriptor.TransformPivots[0].ObjectPositionY).Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            PlateDescriptor plates = GetComponent<PlateDescriptor>();
            return ObjectUtil.IsNotNull(plates) && ObjectUtil.IsNotNull(plates.TransformPivots) && plates.TransformPivots.Count > 0;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }

    public class ReplayPlatesPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        private bool firstFrame = true;
        private PlateDescriptor descriptor;
        private PlateCreator creator;

        public override void InitPlayer()
        {
            descriptor = GetComponent<PlateDescriptor>();
            creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(gameObject);
            creator.CreateGOs(Mode.Replay);
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayEnumData current = RecordData.Get(index);
            if (!firstFrame && descriptor.TransformPivots[0].ObjectPositionY == current.Value)
                return;

            foreach (var pivot in descriptor.TransformPivots)
            {
                if (pivot.RandomPositionEnable)
                    pivot.ObjectPositionY = current.Value;
            }
            creator.SetSettings();
            firstFrame = false;
        }
    }
}
