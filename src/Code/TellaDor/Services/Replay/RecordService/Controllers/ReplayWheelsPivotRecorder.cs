/*
 * Records the Y position of the object's first wheel pivot as a single enum-data value. It records
 * on the first frame only, and the recorder is added only to objects that carry a
 * WheelsPivotDescriptor.
 */
using System;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Replay
{
	public class ReplayWheelsPivotRecorder : ReplayBaseRecorder
	{
		private WheelsPivotDescriptor descriptor;
		private ReplayEnumData color;
		public override RecorderID ID => RecorderID.WHEELS;

		protected override void WriteDefaultData()
		{
		}
		
		protected override void Init()
		{
			descriptor = GetComponent<WheelsPivotDescriptor>();
		}
		
		protected override void DoRecord()
		{
			// Assumes TransformPivots has at least one entry; only index 0 is written.
			color = new ReplayEnumData(descriptor.TransformPivots[0].ObjectPositionY);
			color.Write(Writer);
		}
		
		protected override bool HasToRecord()
		{
			return FirstFrame;
		}
		
		public override bool ShouldAddRecorder()
		{
			return ObjectUtil.IsNotNull(GetComponent<WheelsPivotDescriptor>());
		}
		
		public override void DefaultConfiguration()
		{
			base.DefaultConfiguration();
			Rate = 1;
			MemoryReservationInKiloBytes = 1;
		}
	}
}
