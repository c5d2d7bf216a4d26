/*
 * Turns one data bus key into a rate of change. Each bus update stores the value with Time.time,
 * and the reported value is the change since the previous update divided by the seconds between
 * the two updates. The constructor subscribes to the key and the finalizer unsubscribes.
 */
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
	public class DeltaTelemetryData : TelemetryData
	{
		DataBusKey key;

		struct Data
		{
			public float dataValue;
			public float timeStamp;

			public Data(float dataValue, float timeStamp)
			{
				this.dataValue = dataValue;
				this.timeStamp = timeStamp;
			}
		}

		Data previousData;

		float delta = 0;


		public DeltaTelemetryData(IDataBusService dataBusService, DataBusKey key, string headerName) : base(dataBusService, headerName)
		{
			this.key = key;
			SubscribeToBus();
		}

		~DeltaTelemetryData()
		{
			busService.UnsubscribeOnChangeValue(key, OnValueChanged);
		}

		protected override void SubscribeToBus()
		{
			busService.SubscribeOnChangeValue(key, OnValueChanged);
		}

		protected override void OnValueChanged(DataBusObject dataBusObject)
		{
			if (ObjectUtil.IsNull(previousData))
				UpdatePreviousData(dataBusObject);

			// The delta is computed before the new sample is stored; in the other order it would
			// compare the value with itself.
			CalculateDelta((float)dataBusObject.Value);
			UpdatePreviousData(dataBusObject);
		}

		private void UpdatePreviousData(DataBusObject dataBusObject)
		{
			previousData = new Data((float)dataBusObject.Value, Time.time);
		}

		private void CalculateDelta(float currentValue)
		{
			// Example: 10 at t=2 s, then 16 at t=5 s, gives (16 - 10) / (5 - 2) = 2 per second.
			delta = (currentValue - previousData.dataValue) / (Time.time - previousData.timeStamp);
		}

		public override string ToValueString()
		{
			return delta.ToString(cultureInfo);
		}


		public override float ToValueFloat()
		{
			return delta;
		}
	}
}
