/*
 * Base for PlayMaker actions that run one asynchronous interop call per state visit and turn its
 * result into an FSM event. Zenject injects the interop, configuration and context services.
 * OnEnter clears the pending event and calls the subclass's ExecuteInteropOperation, whose result
 * handler sets nextEvent. OnUpdate polls that field, raises the event once and then finishes the
 * action, so a subclass that overrides OnUpdate has to call the base. The helpers copy a scheduled
 * exercise's settings into the context's exercise parameters and fill empty fields with defaults.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Interop;

using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using UnityEngine;
using Zenject;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions
{
	public abstract class InteropFsmStateAction : FsmStateAction {

		[Inject]
		protected IInteropService InteropService;

		[Inject]
		protected IConfiguration Configuration;

		[Inject]
		protected IContextService ContextService;
		
		/// <summary>
		/// Each instance takes its logger from LogManager when it is constructed.
		/// </summary>
		protected TellaDor.Log.IExtendedLogger logger = LogManager.Instance.GetLogger();
		private readonly string logTag = typeof(InteropFsmStateAction).ToString();

		/// <summary>
		/// Pending event set by a subclass's result handler; it stays null until a result arrives,
		/// so the action keeps running until then.
		/// </summary>
		protected FsmEvent nextEvent = null;

		/// <summary>
		/// Stops the same event from being raised again on later updates, since nextEvent is not
		/// cleared after it fires.
		/// </summary>
		protected bool nextEventFired = false;

		protected IInterOpResult storedResult = null;

		public abstract void ExecuteInteropOperation();


		public override void OnEnter()
		{
			base.OnEnter();
			// Reset before the call starts so that a value left over from the previous visit is
			// not raised right away.
			nextEvent = null;
			nextEventFired = false;
			ExecuteInteropOperation();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (nextEvent != null && !nextEventFired)
			{
				nextEventFired = true;
				Fsm.Event(nextEvent);
				Finish();
			}
		}

		/// <summary>
		/// Writes the parameters, then replaces the current exercise configuration with a new one
		/// from the template of the first product exercise, dropping whatever configuration the
		/// context held before.
		/// </summary>
		protected void FillScheduledValues(ExerciseConfig fec)
        {
			AddScheduledValuesToContext(fec);
			var template = Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
			ContextService.CurrentExerciseConfiguration = new ExerciseConfiguration(template);
		}
		/// <summary>
		/// Empty or null fields get a default before they are stored; for example, an empty DayTime
		/// becomes DAY and a null SessionTime becomes 1800. Only some fields go through the
		/// translator, and Scenario and VehicleType get no default, so their translated value is
		/// stored as it comes back.
		/// </summary>
		void AddScheduledValuesToContext(ExerciseConfig fec)
        {
			this.AddParameterToContext( "SCENARIO", SocratesParametersTranslator.TranslateScenarioToSim( fec.Scenario ) );
			this.AddParameterToContext( "DAYTIME", string.IsNullOrEmpty(fec.DayTime) ? "DAY" : SocratesParametersTranslator.TranslateDayTimeToSim( fec.DayTime ) );
			this.AddParameterToContext( "WEATHER_TYPE", string.IsNullOrEmpty(fec.WeatherType) ? "SUNNY" : SocratesParametersTranslator.TranslateWeatherTypeToSim( fec.WeatherType ) );
			this.AddParameterToContext( "WEATHER_INTENSITY", string.IsNullOrEmpty(fec.WeatherIntensity) ? "LOW" : fec.WeatherIntensity );
			this.AddParameterToContext( "SPAWN_POINT", string.IsNullOrEmpty(fec.SpawnPoint) ? "1" : fec.SpawnPoint );
			this.AddParameterToContext( "WIND_INTENSITY", string.IsNullOrEmpty(fec.WindIntensity) ? "MODERATE" : fec.WindIntensity );
			this.AddParameterToContext( "WIND_DIRECTION", string.IsNullOrEmpty(fec.WindDirection) ? "EAST" : fec.WindDirection );
			this.AddParameterToContext( "SESSION_TIME", string.IsNullOrEmpty(fec.SessionTime) ? "1800" : fec.SessionTime );
			this.AddParameterToContext( "SNOW_THICKNESS", string.IsNullOrEmpty(fec.SnowThickness) ? "0.0" : fec.SnowThickness );
			this.AddParameterToContext( "VEHICLE_TYPE", SocratesParametersTranslator.TranslateVehicleToSim( fec.VehicleType ) );
			this.AddParameterToContext( "TRANSMISSION_TYPE", string.IsNullOrEmpty(fec.TransmissionType) ? "MANUAL" : SocratesParametersTranslator.TranslateTransmissionTypeToSim( fec.TransmissionType ) );
			this.AddParameterToContext( "WEIGHT_CHARGE", string.IsNullOrEmpty(fec.WeightCharge) ? "0.00" : SocratesParametersTranslator.TranslatePayLoadSizeToSim( fec.WeightCharge ) );
			this.AddParameterToContext( "CHARGE_TYPE", string.IsNullOrEmpty(fec.ChargeType) ? "PASSENGERS" : SocratesParametersTranslator.TranslatePayLoadDistributionToSim( fec.ChargeType ) );
			this.AddParameterToContext( "CHARGE_VISCOSITY", string.IsNullOrEmpty(fec.ChargeViscosity) ? "LOW" : fec.ChargeViscosity );
			this.AddParameterToContext( "POSITION_CHARGE", string.IsNullOrEmpty(fec.PositionCharge) ? "MIDDLE" : fec.PositionCharge); 
			this.AddParameterToContext( "LAT_POSITION_CHARGE", string.IsNullOrEmpty(fec.LateralPositionCharge) ? "MIDDLE" : fec.LateralPositionCharge);
			this.AddParameterToContext( "VERT_POSITION_CHARGE", string.IsNullOrEmpty(fec.VerticalPositionCharge) ? "BOTTOM" : fec.VerticalPositionCharge );
			this.AddParameterToContext( "ABS", string.IsNullOrEmpty(fec.ABS) ? "DEACTIVATE" : fec.ABS );
			this.AddParameterToContext( "ASR", string.IsNullOrEmpty(fec.ASR) ? "DEACTIVATE" : fec.ASR );
			this.AddParameterToContext( "ESP", string.IsNullOrEmpty(fec.ESP) ? "DEACTIVATE" : fec.ESP );
			this.AddParameterToContext( "SPEED_LIMITER", string.IsNullOrEmpty(fec.SpeedLimiter) ? "DEACTIVATE" : fec.SpeedLimiter );
			this.AddParameterToContext( "CRUISE_SPEED", string.IsNullOrEmpty(fec.CruiseSpeed) ? "DEACTIVATE" : fec.CruiseSpeed );
			this.AddParameterToContext( "BLIND_SPOT_SENSOR", string.IsNullOrEmpty (fec.BlindSpotSensor) ? "DEACTIVATE" : fec.BlindSpotSensor );
			this.AddParameterToContext( "PARKING_SENSOR", string.IsNullOrEmpty(fec.ParkingSensor) ? "DEACTIVATE" : fec.ParkingSensor );
			this.AddParameterToContext( "CHAINS", string.IsNullOrEmpty(fec.Chains) ? "DEACTIVATE" : fec.Chains );
			this.AddParameterToContext( "INCLINOMETER", string.IsNullOrEmpty(fec.Inclinometer) ? "DEACTIVATE" : fec.Inclinometer );
			this.AddParameterToContext( "TRAFFIC_INTENSITY", string.IsNullOrEmpty(fec.TrafficIntensity) ? "0.66" : fec.TrafficIntensity );
			this.AddParameterToContext( "BREATHALYZER_LEVEL", string.IsNullOrEmpty(fec.BreathalyzerLevel) ? "NONE" : fec.BreathalyzerLevel );
			this.AddParameterToContext( "TIREDNESS_LEVEL", string.IsNullOrEmpty(fec.TirednessLevel) ? "NONE" : fec.TirednessLevel );
		}
		/// <summary>
		/// Makes the same parameter writes as FillScheduledValues but leaves the current exercise
		/// configuration untouched.
		/// </summary>
		protected void FillValuesFromTrainingManagerExercise(ExerciseConfig fec)
        {
			AddScheduledValuesToContext(fec);
        }

		void AddParameterToContext( string key, string value )
		{
			// The indexer assignment overwrites an existing key; an empty value is only logged, so
			// any earlier value under that key stays.
			if( !string.IsNullOrEmpty( value ) )
			{
				logger.Log(logTag, string.Format( "Adding scheduled parameter [{0}] = [{1}]", key, value ) );
				ContextService.OriginalExerciseParameteres[ key ] = value;
			}
			else 
			{
				logger.LogWarning(logTag, string.Format( "Value for key [{0}] is null", key) );
			}
		}
	}
	
}
