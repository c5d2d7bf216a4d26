/*
 * Replays a user vehicle's chain visibility from one recorded flag per frame. The same flag
 * enables or disables the first two visuals on both the left and right sides.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleChainsPlayer : ReplayBasePlayer<ReplayBoolData>
    {

        [Inject] private ISceneReplayService replayService;

        Chains chains;
        ReplayBoolData data;

        public override void InitPlayer()
        {
            chains = GetComponent<Chains>();
            // Starts from a default entry until Play loads the recorded one.
            data = new ReplayBoolData();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            data = RecordData.Get(index);
            // Each side's visual collection must hold at least two entries, because indexes 0 and
            // 1 are used directly.
            chains.GetVisualLeft[0].enabled = data.Status;
            chains.GetVisualLeft[1].enabled = data.Status;
            chains.GetVisualRight[0].enabled = data.Status;
            chains.GetVisualRight[1].enabled = data.Status;
        }
    }
}
