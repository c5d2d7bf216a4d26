/*
 * Replays a wheel loader's moving parts by setting the world position and rotation of the
 * descriptor's transforms, using the recorded transforms for each frame. InitPlayer collects the
 * transforms, and LoadData reads the stored count and the samples.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
	public class ReplayWheelLoaderPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
	{
		private List<Transform> _wheelLoaderComponents = new List<Transform>();
		private int _length;

		public override void InitPlayer()
		{
			WheelLoaderDescriptor descriptor = GetComponent<WheelLoaderDescriptor>();
			// Thirteen transforms in a fixed order. Transforms[i] of each frame is applied to
			// entry i, so this order must match the recorded one.
			_wheelLoaderComponents.AddRange(new[]
			{
				descriptor.boomAxis, descriptor.bucketAxis, descriptor.steeringAxis,
				descriptor.bellcrank.axis, descriptor.bellcrank.front, descriptor.bellcrank.bucketAxis,
				descriptor.bellcrank.bucketLink, descriptor.boomCylinder.axis, descriptor.boomCylinder.link,
				descriptor.boomCylinder.piston, descriptor.bucketCylinder.axis,
				descriptor.bucketCylinder.piston, descriptor.bucketCylinder.link
			});
		}

		public override void Play(int index)
		{
			ReplayMultipleTransformData current = RecordData.Get(index);
			// _length comes from the file, not from the size of this list.
			for (int i = 0; i < _length; i++)
			{
				_wheelLoaderComponents[i].position = current.Transforms[i].Position;
				_wheelLoaderComponents[i].eulerAngles = current.Transforms[i].Rotation;
			}
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
			_length = reader.ReadInt16();
		}

		public override void LoadData(BinaryReader reader, int lastIndex)
		{
			LoadDefaultData(reader);
			// Each sample is an Int32 frame index followed by its data, and -1 ends the list.
			// FinishTimeline then fills every frame up to lastIndex.
			for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
			{
				ReplayMultipleTransformData data = new ReplayMultipleTransformData(_length);
				data.Read(reader);
				RecordData.Add(index, data);
			}
			RecordData.FinishTimeline(lastIndex);
		}

		protected override void DoDestroy()
		{
			_wheelLoaderComponents.Clear();
			_wheelLoaderComponents = null;
		}
	}
}
