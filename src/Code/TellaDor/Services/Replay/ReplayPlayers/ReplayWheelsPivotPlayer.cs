/*
 * Replays the recorded vertical position of the wheel pivots. It applies the value to every pivot
 * only when random positioning is enabled on the first pivot, and after the first frame only when
 * the value changes.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
	public class ReplayWheelsPivotPlayer : ReplayBasePlayer<ReplayEnumData>
	{
		private bool _firstFrame = true;
		private WheelsPivotDescriptor _descriptor;
		private WheelPivotCreator _creator;
		public override void InitPlayer()
		{
			_descriptor = GetComponent<WheelsPivotDescriptor>();
			_creator =
				DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(gameObject);
			_creator.CreateGOs(Mode.Replay);
		}
		public override void Play(int index)
		{
			ReplayEnumData current = RecordData.Get(index);
			// After the first frame, a value the first pivot already holds is skipped, so
			// SetSettings runs only on changes.
			if (!_firstFrame &&
			    _descriptor.TransformPivots[0].ObjectPositionY == current.Value)
			{
				return;
			}
			// With random positioning off on the first pivot, nothing is applied and only the
			// first-frame flag is cleared.
			if (!_descriptor.TransformPivots[0].RandomPositionEnable)
			{
				_firstFrame = false;
				return;
			}
			foreach (var position in _descriptor.TransformPivots)
			{
				position.ObjectPositionY = current.Value;
			}
			_creator.SetSettings();
			_firstFrame = false;
		}
		public override void LoadDefaultData(BinaryReader reader)
		{
		}
	}
}
