/*
 * Records when a crossing entity stops. The first frame writes false, and the first frame on which
 * the movement component reports Stop writes true.
 */
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayCrossingEntityRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID
        {
            get
            {
                return RecorderID.CROSSING_ENTITY_ANIMATOR;
            }
        }

        CrossingEntityMovement crossingEntityMovement;
        ReplayBoolData data;
        ReplayBoolData nextData;

 
        bool stop = false;

        protected override void Init()
        {
            crossingEntityMovement = GetComponent<CrossingEntityMovement>();
            data = new ReplayBoolData(false);
            nextData = new ReplayBoolData(false);
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // nextData starts as false, so the first written frame stores false until a stop is
            // seen.
            data = nextData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The stop flag latches, so only the first observed stop is recorded, even if movement
            // resumes and stops again.
            if (!stop && crossingEntityMovement.Stop)
            {
                nextData = new ReplayBoolData(true);
                stop = true;
                return true;
            }
            return false;
        }

        public override bool ShouldAddRecorder()
        {
            return GetComponent<CrossingEntityMovement>().IsNotNull();
        }
    }
}
