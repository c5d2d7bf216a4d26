/*
 * Wraps one data bus key as a telemetry column. It keeps the latest bus object on every change and
 * renders it through a string delegate for file output and a float delegate for numeric consumers.
 * The constructor that takes a Type picks both delegates for Vector3, float, int or bool, and any
 * other type leaves them null. Derived classes use the protected constructor and subscribe
 * themselves once their own fields are set.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
	// Clase para transformar la telemetría en bruto del sistema en los
	// tipos de datos y formatos que el sistema necesita
	public class TelemetryData
	{
		protected IDataBusService busService;
		private DataBusKey key;
		protected string headerName;

		protected BabelSignal babelSignal;

		private Func<object, string> parseAction;
		private Func<object, float> toFloatAction;
		private DataBusObject data;

		/// <summary>
		/// Spanish culture writes decimals with a comma, so 1.5f becomes "1,5". The comma does not
		/// clash with the ';' column separator.
		/// </summary>
		protected static CultureInfo cultureInfo = new CultureInfo("es-ES");

		/// <summary>
		/// This constructor does not call SubscribeToBus, because the virtual override would run
		/// before the derived constructor has stored its keys.
		/// </summary>
		protected TelemetryData(IDataBusService dataBusService, string headerName)
		{
			busService = dataBusService;
			this.headerName = headerName;
			babelSignal = BabelSignal.CreateSignal(headerName);
		}

		public TelemetryData(IDataBusService busService, DataBusKey key, string headerName, Func<object, string> parseAction, Func<object, float> toFloatAction)
		{
			this.busService = busService;
			this.key = key;
			this.headerName = headerName;
			babelSignal = BabelSignal.CreateSignal(headerName);
			this.parseAction = parseAction;
			this.toFloatAction = toFloatAction;
			SubscribeToBus();
		}

		public TelemetryData(IDataBusService busService, DataBusKey key, string headerName, Type type) : this(busService, key, headerName, ToStringMethod(type), ToValueMethod(type))
		{
		}

		protected virtual void SubscribeToBus()
		{
			// Reading from the bus first lets ToValueString work before the first change arrives.
			// The empty object stands in when the key has no value yet.
			busService.TryRead(key, out data);
			if (ObjectUtil.IsNull(data))
				data = new DataBusObject();

			busService.SubscribeOnChangeValue(key, OnValueChanged);
		}

		~TelemetryData()
		{
			busService.UnsubscribeOnChangeValue(key, OnValueChanged);
		}

		public virtual string ToHeaderString()
		{
			return headerName;
		}

		public virtual BabelSignal ToBabelSignal()
		{
			return babelSignal;
		}

		public virtual string ToValueString()
		{
			return parseAction(data.Value);
		}

		public virtual float ToValueFloat()
		{
			return toFloatAction(data.Value);
		}

		protected virtual void OnValueChanged(DataBusObject dataBusObject)
		{
			data = dataBusObject;
		}

		public static string ToVector3String(object value)
		{
			// Null becomes the zero vector, giving "0;0;0". Otherwise the three components are
			// formatted like ToFloatString.
			var vector3 = ObjectUtil.IsNull(value) ? Vector3.zero : (Vector3) value;
			return $"{ToFloatString(vector3.x)};{ToFloatString(vector3.y)};{ToFloatString(vector3.z)}";
		}

		public static string ToFloatString(object value)
		{
			return (ObjectUtil.IsNull(value) ? 0 : (float)value).ToString(cultureInfo);
		}

		public static string ToIntString(object value)
		{
			return (ObjectUtil.IsNull(value) ? 0 : (int)value).ToString(cultureInfo);
		}

		public static string ToBoolString(object value)
		{
			// Null and false both give "0".
			return !ObjectUtil.IsNull(value) && (bool)value ? "1" : "0"; 
		}

		public static float ToVector3Value(object value)
		{
			var vector3 = ObjectUtil.IsNull(value) ? Vector3.zero : (Vector3)value;
			// Only the x component reaches float consumers.
			return vector3.x;
		}

		public static float ToFloatValue(object value)
		{
			return ObjectUtil.IsNull(value) ? 0 : (float)value;
		}

		public static float ToIntValue(object value)
		{
			return ObjectUtil.IsNull(value) ? 0 : (int)value;
		}

		public static float ToBoolValue(object value)
		{
			return !ObjectUtil.IsNull(value) && (bool) value ? 1 : 0;
		}

		private static Func<object, string> ToStringMethod(Type type)
		{
			if (type == typeof(Vector3))
			{
				return ToVector3String;
			}
			if (type == typeof(float))
			{
				return ToFloatString;
			}
			if (type == typeof(int))
			{
				return ToIntString;
			}
			if (type == typeof(bool))
			{
				return ToBoolString;
			}
			
			// An unsupported type yields null delegates.
			return null;
		}

		private static Func<object, float> ToValueMethod(Type type)
		{
			if (type == typeof(Vector3))
			{
				return ToVector3Value;
			}
			if (type == typeof(float))
			{
				return ToFloatValue;
			}
			if (type == typeof(int))
			{
				return ToIntValue;
			}
			if (type == typeof(bool))
			{
				return ToBoolValue;
			}

			return null;
		}
	}
}
