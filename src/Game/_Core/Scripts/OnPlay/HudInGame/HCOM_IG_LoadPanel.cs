/*
 * Draws cargo fill percentage and unloaded material amounts on a load panel whose set of readouts
 * depends on the vehicle type in its descriptor. InitializeComponent subscribes handlers on the
 * data bus for that type's keys, then draws the current bus values so the digits are right before
 * the first change event. Every handler ends in DrawPercent or DrawMaterialUnloaded. Both split a
 * number into decimal digits and, per column, show by alpha only the Text whose index matches.
 * OnDisable and OnEnable remove and re-add the subscriptions, and the panel is redrawn on
 * re-enable.
 */
using Assets;
using Boomlagoon.JSON;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_LoadPanel : AbstractHComponent
    {
        private HDES_IG_LoadPanel _descLoadPanel;

        [Inject]
        protected IDataBusService databus;

        [Inject]
        protected IVehicleService vehicleService;

        /// <summary>
        /// The descriptor cast must come first, because SubscribeToBus and SetInitialValues both
        /// branch on its Vehicle field.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descLoadPanel = (HDES_IG_LoadPanel)descriptor;
            SubscribeToBus();
            SetInitialValues();
        }

        /// <summary>
        /// Showing draws nothing; the panel relies entirely on bus events and the initial draw.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
        }

        /// <summary>
        /// Returns the stored bus value cast to T, or defaultValue when the key has no entry. The
        /// cast is an unboxing, so a stored value must be exactly of type T; callers here pass 0f
        /// and expect float.
        /// </summary>
        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            DataBusObject dataBusObject;
            if (databus.TryRead(id, out dataBusObject))
            {
                return (T)dataBusObject.Value;
            }
            else
            {
                return defaultValue;
            }
        }


        #region  Suscripción Bus de Datos

        /// <summary>
        /// Follows SubscribeToBus per vehicle type, wrapping each current value in a new
        /// DataBusObject so the change-event handlers also draw the starting state; missing keys
        /// draw as 0.
        /// </summary>
        private void SetInitialValues()
        {
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsLoader)
            {
                DrawLoaderCargoPercent(new DataBusObject(DataBusKey.CargoFillRate, GetValue(DataBusKey.CargoFillRate, 0f)));
                DrawSandUnloadedOnDumperWithLoader(new DataBusObject(DataBusKey.SandUnloadedOnDumper, GetValue(DataBusKey.SandUnloadedOnDumper, 0f)));
                DrawRocksUnloadedOnDumper(new DataBusObject(DataBusKey.RocksUnloadedOnDumper, GetValue(DataBusKey.RocksUnloadedOnDumper, 0f)));
                DrawSandUnloadedOnGround(new DataBusObject(DataBusKey.SandUnloadedOnGround, GetValue(DataBusKey.SandUnloadedOnGround, 0f)));
                DrawRocksUnloadedOnGround(new DataBusObject(DataBusKey.RocksUnloadedOnGround, GetValue(DataBusKey.RocksUnloadedOnGround, 0f)));

            }
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsDumper)
            {
                DrawDumperCargoPercent(new DataBusObject(DataBusKey.CargoFillRate, GetValue(DataBusKey.CargoFillRate, 0f)));
                DrawMaterialUnloadedOnCrusher(new DataBusObject(DataBusKey.MaterialUnloadedOnCrusher, GetValue(DataBusKey.MaterialUnloadedOnCrusher, 0f)));
            }
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsBackhoeLoader)
            {
                DrawBackhoeLoaderCargoPercent(new DataBusObject(DataBusKey.CargoFillRate, GetValue(DataBusKey.CargoFillRate, 0f)));
                DrawSandUnloadedOnDumperWithBackhoeLoader(new DataBusObject(DataBusKey.SandUnloadedOnDumper, GetValue(DataBusKey.SandUnloadedOnDumper, 0f)));
            }

        }

        /// <summary>
        /// The three vehicle-type checks are independent ifs, and a vehicle matching none
        /// subscribes nothing.
        /// </summary>
        private void SubscribeToBus()
        {
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsLoader)
            {
                databus.SubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawLoaderCargoPercent);
                databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnDumper, DrawSandUnloadedOnDumperWithLoader);
                databus.SubscribeOnChangeValue(DataBusKey.RocksUnloadedOnDumper, DrawRocksUnloadedOnDumper);
                databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, DrawSandUnloadedOnGround);
                databus.SubscribeOnChangeValue(DataBusKey.RocksUnloadedOnGround, DrawRocksUnloadedOnGround);

            }
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsDumper)
            {
                databus.SubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawDumperCargoPercent);
                databus.SubscribeOnChangeValue(DataBusKey.MaterialUnloadedOnCrusher, DrawMaterialUnloadedOnCrusher);

            }
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsBackhoeLoader)
            {
                databus.SubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawBackhoeLoaderCargoPercent);
                databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnDumper, DrawSandUnloadedOnDumperWithBackhoeLoader);
                databus.SubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, DrawSandUnloadedOnGroundWithBackhoeLoader);
            }
        }

        /// <summary>
        /// Keeps the same key and handler pairs as SubscribeToBus, so that OnDisable detaches
        /// everything that OnEnable attaches.
        /// </summary>
        private void UnsubscribeToBus()
        {
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsLoader)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawLoaderCargoPercent);
                databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnDumper, DrawSandUnloadedOnDumperWithLoader);
                databus.UnsubscribeOnChangeValue(DataBusKey.RocksUnloadedOnDumper, DrawRocksUnloadedOnDumper);
                databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, DrawSandUnloadedOnGround);
                databus.UnsubscribeOnChangeValue(DataBusKey.RocksUnloadedOnGround, DrawRocksUnloadedOnGround);


            }
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsDumper)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawDumperCargoPercent);
                databus.UnsubscribeOnChangeValue(DataBusKey.MaterialUnloadedOnCrusher, DrawMaterialUnloadedOnCrusher);

            }
            if (_descLoadPanel.Vehicle == HDES_IG_LoadPanel.VehicleType.IsBackhoeLoader)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.CargoFillRate, DrawBackhoeLoaderCargoPercent);
                databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnDumper, DrawSandUnloadedOnDumperWithBackhoeLoader);
                databus.UnsubscribeOnChangeValue(DataBusKey.SandUnloadedOnGround, DrawSandUnloadedOnGroundWithBackhoeLoader);

            }
        }
        #endregion

        #region Function SetActive and DrawPercent

        /// <summary>
        /// Hides or shows a digit by setting only its color alpha to 1 or 0, keeping its RGB and
        /// leaving the object active.
        /// </summary>
        public void SetActive(Text number, bool set)
        {
            var result = number.color;
            result.a = set ? 1 : 0;

            number.color = result;
        }


        public void DrawPercent(DataBusObject dataBusObject, AbstractHComponentDescriptor.Percent numbers)
        {
            // The value is a 0 to 1 fraction unboxed as float and floored to a whole percent, e.g.
            // 0.457 becomes 45 and formats as "045".
            var percent = Mathf.FloorToInt((float)dataBusObject.Value * 100);
            int value;
            var percentString = percent.ToString("000");

            for (var i = 0; i < numbers.NumbersUnit.Length; i++)
            {
                int.TryParse(percentString.Substring(2, 1), out value);
                SetActive(numbers.NumbersUnit[i], i == value);
            }

            for (var i = 0; i < numbers.NumbersTen.Length; i++)
            {
                int.TryParse(percentString.Substring(1, 1), out value);
                // Leading zeros are hidden: for 45 the tens column shows 4 and the hundreds stays
                // blank, and for 7 ("007") tens and hundreds are both blank, while the units
                // column always shows a digit.
                if (percent >= 10) SetActive(numbers.NumbersTen[i], i == value);
                else SetActive(numbers.NumbersTen[i], false);
            }

            for (var i = 0; i < numbers.NumbersHundred.Length; i++)
            {
                int.TryParse(percentString.Substring(0, 1), out value);
                if (percent >= 100) SetActive(numbers.NumbersHundred[i], i == value);
                else SetActive(numbers.NumbersHundred[i], false);
            }
        }


        #endregion

        #region Functions data bus events

        public void DrawLoaderCargoPercent(DataBusObject dataBusObject)
        {
            DrawPercent(dataBusObject, _descLoadPanel.LoaderInGamePanel.LoaderCargoPercent);
        }

        public void DrawDumperCargoPercent(DataBusObject dataBusObject)
        {
            DrawPercent(dataBusObject, _descLoadPanel.DumperInGamePanel.DumperCargoPercent);
        }

        public void DrawBackhoeLoaderCargoPercent(DataBusObject dataBusObject)
        {
            DrawPercent(dataBusObject, _descLoadPanel.BackhoeLoaderInGamePanel.BackhoeLoaderCargoPercent);
        }

        /// <summary>
        /// Formats the value to four zero-padded digits, read from characters 0 to 3 as the
        /// thousand, hundred, ten and unit columns.
        /// </summary>
        public void DrawMaterialUnloaded(DataBusObject dataBusObject, AbstractHComponentDescriptor.TonsCargo numbers, int multiplier = 1)
        {
            // The multiplier scales the value before rounding: the backhoe handlers pass 10, so
            // 12.34 becomes 123 and formats as "0123", while the other handlers use the default of
            // 1.
            var realValue = Mathf.RoundToInt((float)dataBusObject.Value * multiplier);
            int value;
            var realValueString = realValue.ToString("0000");

            for (var i = 0; i < numbers.NumbersUnit.Length; i++)
            {
                int.TryParse(realValueString.Substring(3, 1), out value);
                SetActive(numbers.NumbersUnit[i], i == value);
            }

            for (var i = 0; i < numbers.NumbersTen.Length; i++)
            {
                int.TryParse(realValueString.Substring(2, 1), out value);
                // A column is shown once the value reaches its magnitude or the multiplier is at
                // least that large. With multiplier 10 the tens column always shows, e.g. 0.3
                // becomes 3 and displays as 03 with hundreds and thousands blank.
                if (realValue >= 10 || multiplier >= 10) SetActive(numbers.NumbersTen[i], i == value);
                else SetActive(numbers.NumbersTen[i], false);
            }

            for (var i = 0; i < numbers.NumbersHundred.Length; i++)
            {
                int.TryParse(realValueString.Substring(1, 1), out value);
                if (realValue >= 100 || multiplier >= 100) SetActive(numbers.NumbersHundred[i], i == value);
                else SetActive(numbers.NumbersHundred[i], false);
            }

            for (var i = 0; i < numbers.NumbersUnitThousand.Length; i++)
            {
                int.TryParse(realValueString.Substring(0, 1), out value);
                if (realValue >= 1000 || multiplier >= 1000) SetActive(numbers.NumbersUnitThousand[i], i == value);
                else SetActive(numbers.NumbersUnitThousand[i], false);
            }
        }

        /// <summary>
        /// Loader sand on the dumper is drawn unscaled, while the backhoe versions below use a
        /// multiplier of 10.
        /// </summary>
        public void DrawSandUnloadedOnDumperWithLoader(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.LoaderInGamePanel.SandUnloadedOnDumper, 1);
        }

        public void DrawSandUnloadedOnDumperWithBackhoeLoader(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.BackhoeLoaderInGamePanel.SandUnloadedOnDumper, 10);
        }

        public void DrawSandUnloadedOnGroundWithBackhoeLoader(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.BackhoeLoaderInGamePanel.SandUnloadedOnGround, 10);
        }

        public void DrawRocksUnloadedOnDumper(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.LoaderInGamePanel.RocksUnloadedOnDumper);
        }

        public void DrawSandUnloadedOnGround(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.LoaderInGamePanel.SandUnloadedOnGround);
        }

        public void DrawRocksUnloadedOnGround(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.LoaderInGamePanel.RocksUnloadedOnGround);
        }

        public void DrawMaterialUnloadedOnCrusher(DataBusObject dataBusObject)
        {
            DrawMaterialUnloaded(dataBusObject, _descLoadPanel.DumperInGamePanel.MaterialUnloadedOnCrusher);
        }

		private void OnEnable()
		{
			// Until InitializeComponent has set the descriptor there is no vehicle type to branch
			// on, so this returns and leaves the first subscription to InitializeComponent.
			if (_descLoadPanel == null) return;
			// Unsubscribing first keeps a handler already attached by InitializeComponent from
			// being attached twice. The redraw then catches up with values that changed while the
			// panel was disabled.
			UnsubscribeToBus();
			SubscribeToBus();
			SetInitialValues();
		}

		private void OnDisable()
		{
			// Detaching while disabled stops bus events from updating the hidden digits; OnEnable
			// restores them.
			UnsubscribeToBus();
		}

		#endregion
	}
}
