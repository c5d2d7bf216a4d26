/*
 * Combines several data bus keys into one telemetry value. The constructor fills a dictionary with
 * each key's current bus object and then subscribes to all of the keys. Every change replaces the
 * stored object for its Id. On each read, the values are passed, in the dictionary's enumeration
 * order, to the string or float delegate the caller supplied, such as one of the static evaluators
 * below.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaDor.Services.Telemetry
{
	// Telemetria calculada a partir de multiples señales del databus
	public class MultipleTelemetryData : TelemetryData
	{
		private Func<object[], string> parseAction;
		private Func<object[], float> valueAction;
		private Dictionary<DataBusKey, DataBusObject> busData;

		public MultipleTelemetryData(IDataBusService busService, DataBusKey[] keys, string headerName, Func<object[], string> parseAction, Func<object[], float> valueAction) : base(busService, headerName)
		{
			busData = new Dictionary<DataBusKey, DataBusObject>();
			DataBusObject value;
			foreach (var key in keys)
			{
				// A key with no readable value gets an empty DataBusObject, so later reads still
				// have an object to take Value from. A repeated key makes Dictionary.Add throw.
				busService.TryRead(key, out value);
				if (ObjectUtil.IsNull(value))
					value = new DataBusObject();

				busData.Add(key, value);
			}

			this.parseAction = parseAction;
			this.valueAction = valueAction;
			SubscribeToBus();
		}

		~MultipleTelemetryData()
		{
			foreach (var key in busData.Keys)
			{
				busService.UnsubscribeOnChangeValue(key, OnValueChanged);
			}
		}

		protected override void SubscribeToBus()
		{
			foreach (var key in busData.Keys)
			{
				busService.SubscribeOnChangeValue(key, OnValueChanged);
			}
		}

		protected override void OnValueChanged(DataBusObject dataBusObject)
		{
			// The indexer is used here, so an Id that is not among the constructor keys adds a new
			// entry instead of failing.
			busData[dataBusObject.Id] = dataBusObject;
		}

		public override string ToValueString()
		{
			return parseAction.Invoke(busData.Values.Select(busObject => busObject.Value).ToArray());
		}

		public override float ToValueFloat()
		{
			return valueAction.Invoke(busData.Values.Select(busObject => busObject.Value).ToArray());
		}

		public static string EvaluateSimpleFloatToString(object[] value)
		{
			return EvaluatAsHigherValue(value).ToString(cultureInfo);
		}

		public static string EvaluateAsANDString(object[] value)
		{
			// Null counts as false. An empty array gives "1" because no element fails the test.
			return value.Any(val => ObjectUtil.IsNull(val) || !(bool)val) ? "0" : "1";
		}

		public static string EvaluateAsORString(object[] value)
		{
			return value.Any(val => ObjectUtil.IsNotNull(val) && (bool) val) ? "1" : "0";
		}

		/// <summary>
		/// The last set position wins and positions count from 1: [true, false, true] gives "3",
		/// and no set position gives "0".
		/// </summary>
		public static string EvaluatePositionString(object[] value)
		{
			string result = "0";
			for (int i = 0; i < value.Length; i++)
			{
				if (ObjectUtil.IsNotNull(value[i]) && (bool)value[i])
					result = (i + 1).ToString();
			}

			return result;
		}

        public static float EvaluateAsANDFloat(object[] value)
		{
			return value.Any(val => ObjectUtil.IsNull(val) || !(bool)val) ? 0 : 1;
		}

		public static float EvaluateAsORFloat(object[] value)
		{
			return value.Any(val => ObjectUtil.IsNotNull(val) && (bool)val) ? 1 : 0;
		}

		/// <summary>
		/// The first set position wins: [true, false, true] gives 1, whereas the Priority variant
		/// below gives 3.
		/// </summary>
		public static float EvaluatAsIncrementalValueDependingOnPosition(object[] value)
		{
			for (int i = 0; i < value.Length; i++)
			{
				if (ObjectUtil.IsNotNull(value[i]) && (bool)value[i])
					return i + 1;
			}

			return 0;
		}

		public static float EvaluatAsIncrementalValueDependingOnPositionPriority(object[] value)
		{
			float result = 0;
			for (int i = 0; i < value.Length; i++)
			{
				if (ObjectUtil.IsNotNull(value[i]) && (bool)value[i])
					result = i + 1;
			}

			return result;
		}

		public static float EvaluatAsHigherValue(object[] value)
		{
			// Null entries are skipped, so an empty or all-null array returns negative infinity.
			float higherValue = float.NegativeInfinity;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] != null)
				{
					if ((float)value[i] > higherValue)
					{
						higherValue = (float)value[i];
					}
				}
			}

			return higherValue;
		}

	}
}
