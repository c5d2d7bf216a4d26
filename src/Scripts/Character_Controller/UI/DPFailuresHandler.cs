/*
 * Drives a dashboard failure-lamp panel from data-bus events. Failure state comes from two
 * sources: breakdown records written to the bus, which set the engine-failure and overheating
 * flags, and bus values for battery and oil pressure, which are read through the sprite map or
 * TryRead. When the ignition key value first leaves -1, every lamp is lit for two seconds and then
 * shows its real state, and a return to -1 blanks the panel. Whenever IsAnyFailure finds a
 * failure, the Caution coroutine blinks the caution lamp until _Caution is cleared.
 */
using System.Collections;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class DPFailuresHandler : TruckPanelHandler
	{
		private HDES_DP_Failures _descFailures;
		private bool _isEngineRunning;
		private bool _isEngineFailure;
		/// <summary>
		/// -1 is the resting value: IndicatorsAnimation starts the lamp test when the key leaves it
		/// and blanks the panel when the key returns to it.
		/// </summary>
		private int _keyState = -1;
		private bool _isTransmissionFailure;
		private bool _isTransmissionOilFilterFailure;
		private bool _isWaterOverheating;
		private bool _isAirPressureWarning;
		/// <summary>
		/// Also serves as the loop flag of the Caution coroutine: setting it false lets the running
		/// loop end after its current wait, which switches the lamp off.
		/// </summary>
		private bool _Caution;
		private bool _isInitialAnimation;

		/// <summary>
		/// The descriptor is fetched before the base call so that it is already set when the base
		/// initialization runs.
		/// </summary>
		public override void InitializeComponent( IHScreen screen, IHComponentDescriptor descriptor )
		{
			_descFailures = GetComponent<HDES_DP_Failures>();
			base.InitializeComponent( screen, descriptor );
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			databus.SubscribeOnWriteValue( DataBusKey.Breakdown, OnVehicleBreakdown );
			databus.SubscribeOnChangeValue( DataBusKey.EngineRunning, IsEngineRunning );
			databus.SubscribeOnChangeValue( DataBusKey.IgnitionKey, IndicatorsAnimation );
			databus.SubscribeOnChangeValue( DataBusKey.BatteryFailure, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.MotorOilPressure, ApplyOnPanel );
			databus.SubscribeOnChangeValue( DataBusKey.DumpPosition, ApplyOnPanel );
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnWriteValue( DataBusKey.Breakdown, OnVehicleBreakdown );
			databus.UnsubscribeOnChangeValue( DataBusKey.EngineRunning, IsEngineRunning );
			databus.UnsubscribeOnChangeValue( DataBusKey.IgnitionKey, IndicatorsAnimation );
			databus.UnsubscribeOnChangeValue( DataBusKey.BatteryFailure, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.MotorOilPressure, ApplyOnPanel );
			databus.UnsubscribeOnChangeValue( DataBusKey.DumpPosition, ApplyOnPanel );
		}

		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			// Seeds the engine as stopped and blanks every lamp, so the panel starts dark until an
			// ignition key value arrives.
			IsEngineRunning( new DataBusObject( DataBusKey.EngineRunning, false ) );
			ForceDisplayIndicators( false );
		}

		protected override void InitDict()
		{
			base.InitDict();
			// Only oil pressure and battery are mapped, so base.ApplyOnPanel handles just these
			// two keys, and the tipper lamp is set by hand in ApplyOnPanel.
			AddSprite( DataBusKey.MotorOilPressure, _descFailures.EngineOilPressureWarning );
			AddSprite( DataBusKey.BatteryFailure, _descFailures.Battery );
		}

		protected override void ApplyOnPanel( DataBusObject dataBusObject )
		{
			// Lamps update while the engine runs, or with the engine stopped when the key value is
			// 0. For example, with the key at 1 and the engine stopped, the else branch switches
			// off the mapped lamps for this key instead.
			if ( _isEngineRunning || ( _keyState == 0 && ! _isEngineRunning ) )
			{
				if ( dataBusObject.Id == DataBusKey.DumpPosition )
					SetActive( _descFailures.TipperPositionFailure, DumpPosition( dataBusObject ) );

				if ( sprites.ContainsKey( dataBusObject.Id ) )
					base.ApplyOnPanel( dataBusObject );

				if ( IsAnyFailure() )
				{
					// The flag stops a second blinking coroutine from starting while one is
					// already running.
					if ( ! _Caution )
						StartCoroutine( "Caution" );
				}
				else
					_Caution = false;
			}
			else
			{
				if ( sprites.ContainsKey( dataBusObject.Id ) )
				foreach ( Image image in sprites[dataBusObject.Id] )
				{
					SetActive( image, false );
				}
			}
		}

		private bool DumpPosition( DataBusObject dataBusObject )
		{
			// The boxed value must be a float or the cast throws. For example, 0.04 gives false
			// and 0.05 gives true.
			return (float) dataBusObject.Value >= 0.05f;
		}

		private void IndicatorsAnimation( DataBusObject dataBusObject )
		{
			if ( _keyState == -1 )
			{
				_keyState = (int) dataBusObject.Value;
				// The coroutine is started by name so that the StopCoroutine("InitialAnimation")
				// call below can cancel it.
				if ( _keyState != -1 ) StartCoroutine( "InitialAnimation", 2f );
				return;
			}

			if ( _keyState != -1 )
			{
				_keyState = (int) dataBusObject.Value;
				// When the key goes back to -1, this blanks every lamp and cancels a lamp test
				// that is still waiting.
				if ( _keyState == -1 )
				{
					ForceDisplayIndicators( false );
					StopCoroutine( "InitialAnimation" );
					_isInitialAnimation = false;
				}
			}
		}

		/// <summary>
		/// Lamp test: every lamp is forced on, and after the wait DisplayIndicators(false) replaces
		/// them with the real states.
		/// </summary>
		private IEnumerator InitialAnimation( float seconds )
		{

			_isInitialAnimation = true;
			ForceDisplayIndicators( true );
			yield return new WaitForSeconds( seconds );
			DisplayIndicators( false );
			_isInitialAnimation = false;
		}

		/// <summary>
		/// state is the fallback passed to GetValue for battery and oil pressure, while the other
		/// lamps come from the private flags. With no failure, the caution lamp is set to state.
		/// </summary>
		private void DisplayIndicators( bool state )
		{
			SetActive( _descFailures.TransmissionFailure, _isTransmissionFailure );
			SetActive( _descFailures.Battery, GetValue<bool>( DataBusKey.BatteryFailure, state ) );
			SetActive( _descFailures.EngineFailure, _isEngineFailure );
			SetActive( _descFailures.TransmissionOilFilterFailure, _isTransmissionOilFilterFailure );
			SetActive( _descFailures.EngineOilPressureWarning, GetValue<bool>( DataBusKey.MotorOilPressure, state ) );
			SetActive( _descFailures.TipperPositionFailure, DumpPosition( new DataBusObject( DataBusKey.DumpPosition, GetValue<float>( DataBusKey.DumpPosition, 0f ) ) ) );
			SetActive( _descFailures.AirPressureWarning, _isAirPressureWarning );
			SetActive( _descFailures.WaterOverheating, _isWaterOverheating );

			if ( IsAnyFailure() )
				StartCoroutine( "Caution" );
			else
			{
				_Caution = false;
				SetActive( _descFailures.Caution, state );
			}
		}

		/// <summary>
		/// Ignores the real failure state. Clearing _Caution also ends any blinking loop.
		/// </summary>
		private void ForceDisplayIndicators( bool state )
		{
			SetActive( _descFailures.TransmissionFailure, state );
			SetActive( _descFailures.Battery, state );
			SetActive( _descFailures.EngineFailure, state );
			SetActive( _descFailures.TransmissionOilFilterFailure, state );
			SetActive( _descFailures.EngineOilPressureWarning, state );
			SetActive( _descFailures.TipperPositionFailure, state );
			SetActive( _descFailures.AirPressureWarning, state );
			SetActive( _descFailures.WaterOverheating, state );
			_Caution = false;
			SetActive( _descFailures.Caution, state );
		}

		private void IsEngineRunning( DataBusObject dataBusObject )
		{
			_isEngineRunning = (bool) dataBusObject.Value;
		}

		private void OnVehicleBreakdown( DataBusObject dataBusObject )
		{
			// Values that are not Breakdown records are ignored, and only the EngineFailure and
			// Overheating ids change any state.
			if ( dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown )
			{
				bool isBrokenDown = ( (VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value ).IsBrokenDown;

				if ( ( (VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value ).Id == VehicleDynamics.Breakdown.Id.EngineFailure )
				{
					_isEngineFailure = isBrokenDown;
					SetActive( _descFailures.EngineFailure, isBrokenDown );
				}

				if ( ( (VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value ).Id == VehicleDynamics.Breakdown.Id.Overheating )
				{
					_isWaterOverheating = isBrokenDown;
					SetActive( _descFailures.WaterOverheating, isBrokenDown );
				}

				if ( IsAnyFailure() )
					StartCoroutine( "Caution" );
				else
					_Caution = false;
			}

		}

		/// <summary>
		/// A missing key counts as false. A value that is present must be a bool, or the cast
		/// throws.
		/// </summary>
		private bool TryRead( DataBusKey id )
		{
			DataBusObject dataBusObject;
			return databus.TryRead( id, out dataBusObject ) && (bool) dataBusObject.Value;
		}

		/// <summary>
		/// Tipper position is not checked here, so it never starts the caution blinking.
		/// </summary>
		private bool IsAnyFailure()
		{
			return _isTransmissionFailure ||
			       TryRead( DataBusKey.BatteryFailure ) ||
			       _isEngineFailure ||
			       _isTransmissionOilFilterFailure ||
			       TryRead( DataBusKey.MotorOilPressure ) ||
			       _isAirPressureWarning ||
			       _isWaterOverheating;
		}


		/// <summary>
		/// The lamp starts off and flips every 0.3 s, giving 0.3 s on and 0.3 s off. When the loop
		/// exits, the lamp is left off.
		/// </summary>
		private IEnumerator Caution()
		{
			bool lastStatus = false;
			SetActive( _descFailures.Caution, false );
			_Caution = true;
			while ( _Caution )
			{
				lastStatus = !lastStatus;
				SetActive( _descFailures.Caution, lastStatus );
				yield return new WaitForSeconds( 0.3f );
			}
			SetActive( _descFailures.Caution, false );
		}

		private void OnDestroy()
		{
			StopCoroutine( "Caution" );
		}
	}
}
