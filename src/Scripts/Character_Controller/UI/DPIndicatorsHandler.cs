/*
 * Drives the DP screen's indicator bars from the data bus: fuel and retarder levels come from bus
 * values, while the four temperature bars are drawn from fixed numbers through DrawBarFakeValues.
 * InitializeComponent fetches the indicator descriptor, runs the base setup, then hides every bar.
 * DisplayIndications redraws all bars at once. Breakdown writes switch the fixed water temperature
 * between 75 and 150 as overheating starts or ends, then redraw that bar.
 */
using TellaDor.Configuration;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
	public class DPIndicatorsHandler : MSPIndicatorsHandler
	{
		public HDES_DP_Indicators _descIndicators;
		/// <summary>
		/// Only OnVehicleBreakdown changes this, and DisplayIndications reuses it so that a full
		/// redraw keeps the overheated reading.
		/// </summary>
		private float fakeWaterTemperature = 75f;

		/// <summary>
		/// The descriptor is assigned before the base call, so it is already set if the base setup
		/// reaches the draw or enable methods here.
		/// </summary>
		public override void InitializeComponent( IHScreen screen, IHComponentDescriptor descriptor )
		{
			_descIndicators = GetComponent<HDES_DP_Indicators>();
			base.InitializeComponent( screen, descriptor );
			ForceDisplayIndicators( false );
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			databus.SubscribeOnChangeValue( DataBusKey.FillRate, DrawFuelBar );
			databus.SubscribeOnChangeValue( DataBusKey.Retarder, DrawRetarderBar );
			// Breakdown is subscribed on write rather than on change, unlike fuel and retarder.
			databus.SubscribeOnWriteValue( DataBusKey.Breakdown, OnVehicleBreakdown );
		}
		/// <summary>
		/// Removes the same handlers that SubscribeToBus adds, so the two lists must be kept in
		/// step.
		/// </summary>
		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue( DataBusKey.FillRate, DrawFuelBar );
			databus.UnsubscribeOnChangeValue( DataBusKey.Retarder, DrawRetarderBar );
			databus.UnsubscribeOnWriteValue( DataBusKey.Breakdown, OnVehicleBreakdown );
		}

		protected override void DisplayIndications( bool state )
		{
			// Fuel and retarder read their current bus values and fall back to 0 when none is
			// present.
			DrawFuelBar( new DataBusObject( DataBusKey.FillRate, GetValue<float>( DataBusKey.FillRate, 0f ) ) );
			DrawWaterTemperatureBarFakeValues( fakeWaterTemperature );
			DrawConverterOilTemperatureBarFakeValues( 75 );
			DrawHydraulicOilTemperatureBarFakeValues( 75 );
			DrawRetarderBar( new DataBusObject( DataBusKey.Retarder, GetValue<int>( DataBusKey.Retarder, 0 ) ) );
			DrawRetarderTemperatureBarFakeValues( 75 );
		}

		protected override void ForceDisplayIndicators( bool state )
		{
			EnableBar( _descIndicators.FuelBar.BarComponents, state );
			EnableBar( _descIndicators.WaterTemperatureBar.BarComponents, state );
			EnableBar( _descIndicators.ConverterOilTemperatureBar.BarComponents, state );
			EnableBar( _descIndicators.HydraulicOilTemperatureBar.BarComponents, state );
			EnableBar( _descIndicators.Retarder.BarComponents, state );
			EnableBar( _descIndicators.RetarderOilTemperature.BarComponents, state );
			SetActive( _descIndicators.RetarderIcon, state );
		}

		private void DrawFuelBar( DataBusObject dataBusObject )
		{
			DrawBar( dataBusObject, _descIndicators.FuelBar );
		}

		private void DrawWaterTemperatureBar( DataBusObject dataBusObject )
		{
			DrawBar( dataBusObject, _descIndicators.WaterTemperatureBar );
		}

		private void DrawConverterOilTemperatureBar( DataBusObject dataBusObject )
		{
			DrawBar( dataBusObject, _descIndicators.ConverterOilTemperatureBar );
		}

		private void DrawHydraulicOilTemperatureBar( DataBusObject dataBusObject )
		{
			DrawBar( dataBusObject, _descIndicators.HydraulicOilTemperatureBar );
		}

		private void DrawRetarderBar( DataBusObject dataBusObject )
		{
			// While _keyState is -1 or the initial animation runs, the segments are left as they
			// are.
			if ( _keyState == -1 || _isInitialAnimation )
				return;

			int value = (int) dataBusObject.Value;
			float min = _descIndicators.Retarder.MinValue;
			float max = _descIndicators.Retarder.MaxValue;

			for ( int i = 0; i < _descIndicators.Retarder.BarComponents.Length; i++ )
			{
				// Segment i lights when value - 1 reaches min plus i steps of (max - min) / n.
				// With min 0, max 5 and five segments the step is 1, so value 3 gives 2 >= i and
				// lights segments 0, 1 and 2.
				SetActive( _descIndicators.Retarder.BarComponents[i],
					( value - 1 >= ( max - min ) / _descIndicators.Retarder.BarComponents.Length * i + min ) );

				// The icon lights once value reaches one step above min, which is 1 in that
				// example. With no segments, the loop never runs and the icon is left unchanged.
				SetActive( _descIndicators.RetarderIcon,
					( value >= ( max - min ) / _descIndicators.Retarder.BarComponents.Length + min ) );
			}
		}
		
		private void DrawRetarderTemperatureBar( DataBusObject dataBusObject )
		{
			DrawBar( dataBusObject, _descIndicators.RetarderOilTemperature );
		}

		private void DrawWaterTemperatureBarFakeValues( float value )
		{
			DrawBarFakeValues( value, _descIndicators.WaterTemperatureBar );
		}

		private void DrawConverterOilTemperatureBarFakeValues( float value )
		{
			DrawBarFakeValues( value, _descIndicators.ConverterOilTemperatureBar );
		}

		private void DrawHydraulicOilTemperatureBarFakeValues( float value )
		{
			DrawBarFakeValues( value, _descIndicators.HydraulicOilTemperatureBar );
		}

		private void DrawRetarderTemperatureBarFakeValues( float value )
		{
			DrawBarFakeValues( value, _descIndicators.RetarderOilTemperature );
		}

		private void OnVehicleBreakdown( DataBusObject dataBusObject )
		{
			// Values that are not a Breakdown are ignored.
			if ( dataBusObject.Value is VehicleDynamics.Breakdown.Breakdown )
			{
				bool isBrokenDown = ( (VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value ).IsBrokenDown;

				// Only the overheating breakdown changes the value. Other breakdowns still redraw
				// the bar with the current value.
				if ( ( (VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value ).Id == VehicleDynamics.Breakdown.Id.Overheating )
				{
					if ( isBrokenDown )
						fakeWaterTemperature = 150f;

					if ( ! isBrokenDown )
						fakeWaterTemperature = 75f;
				}

				DrawWaterTemperatureBarFakeValues( fakeWaterTemperature );
			}
		}
	}
}
