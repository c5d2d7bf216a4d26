/*
 * Drives an LED-style panel showing gear, automatic selector, retarder, engine speed and vehicle
 * speed from telemetry each frame. Each digit column is an array of images, and only the image
 * whose index equals the digit stays active. InitializeComponent destroys the panel when the
 * product has no observer panel. Otherwise ShowComponent hides it through its CanvasGroup while
 * telemetry is unavailable, and Update reveals it once telemetry exists, then calls SetTelemetry
 * to run the gear, retarder, rpm and velocity setters.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using static VehiclePhysics.Gearbox;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_ObserverPanel : AbstractHComponent
    {

        [Inject] private IConfiguration _configuration;

        [Inject] private ITelemetryService _telemetryService;

        [Inject] private IGlobalTelemetryService _globalTelemetryService;


        private HDES_IG_ObserverPanel observerDescriptor;

        private int _gear;
        private int _automaticGear;
        private int _retarder;
        private float _rpm;
        private float _velocity;
        private bool _initialized;
        private bool _checkRetarder;
        private bool _hasRetarder;
        private bool _hiddenUntilReady;


        /// <summary>
        /// Without the product flag the component is disabled at once and its object destroyed, so
        /// Update never runs and the descriptor is never assigned.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            if (!_configuration.ProductModel.ProductHasObserverPanel)
            {
                enabled = false;
                Destroy(gameObject);
                return;
            }
            observerDescriptor = descriptor as HDES_IG_ObserverPanel;

            _retarder = 0;
            _automaticGear = 0;
            _gear = 0;
            _velocity = 0;
            _rpm = 0;
            _initialized = true;

        }

        public override void ShowComponent(object screenData)
        {
            // Hiding uses alpha rather than deactivation, so the object keeps running Update and
            // can reveal itself.
            if (!_telemetryService.IsServiceReady || !_telemetryService.ExistsTelemetryInfo())
            {
                transform.GetComponent<UnityEngine.CanvasGroup>().alpha = 0;
                _hiddenUntilReady = true;
            }

        }

        private void Update()
        {
            if (!_telemetryService.IsServiceReady || !_telemetryService.ExistsTelemetryInfo()) return;
            // The alpha is restored only once, on the first frame telemetry is ready.
            if (_hiddenUntilReady)
            {
                transform.GetComponent<UnityEngine.CanvasGroup>().alpha = 1;
                _hiddenUntilReady = false;
            }
            
            SetTelemetry();
        }

        private void SetTelemetry()
        {
            SetGear();
            SetRetarder();
            SetRPM();
            SetVelocity();
        }

        private void SetRPM()
        {
            SetRPM(observerDescriptor.rpm, _telemetryService.GetValue(TelemetryId.RPM));
        }

        private void SetRetarder()
        {
            //Buscamos en la telemetria, en caso de no tenerlo, para mejorar rendimiento no lo volveremos a revisar
            if (!_checkRetarder)
            {
                // The retarder lookup happens once. After the first call a missing retarder is
                // never checked again and its canvas stays transparent, while a present one only
                // has its text refreshed.
                _hasRetarder = _telemetryService.ContainsId(TelemetryId.Retarder);
                observerDescriptor.RetarderCanvas.alpha =_hasRetarder ? 1 : 0;
                observerDescriptor.RetarderText.text =_hasRetarder ? _telemetryService.GetValue(TelemetryId.Retarder).ToString() : String.Empty;
                _checkRetarder = true;
            }
            else if (_hasRetarder)
            {
                observerDescriptor.RetarderText.text = _telemetryService.GetValue(TelemetryId.Retarder).ToString();
            }
           
        }

        private void SetGear()
        {
            SetAutomaticGear(observerDescriptor.gears, (int)_telemetryService.GetValue(TelemetryId.AutomaticGear));
            SetGear(observerDescriptor.littleGear, (int)_telemetryService.GetValue(TelemetryId.GearShift));
            
        }

        private void SetAutomaticGear(AbstractHComponentDescriptor.LedGear ledGear, int gear)
        {
            var value = gear;
            // Maps the selector to LED indices P=0, R=1, N=2, D=3; any other value becomes -1,
            // which matches no index and leaves every LED off.
            switch ((AutomaticGear) gear)
            {
                case AutomaticGear.P:
                    value = 0;
                    break;
                case AutomaticGear.R:
                    value = 1;
                    break;
                case AutomaticGear.N:
                    value = 2;
                    break;
                case AutomaticGear.D:
                    value = 3;
                    break;
                default:
                    value = -1;
                    break;
            }

            for (var i = 0; i < observerDescriptor.gears.Numbers.Length; i++)
            {
                HUDTools.SetActive(ledGear.Numbers[i].gameObject, i == value);
            }
        }


        private void SetGear(AbstractHComponentDescriptor.LedGear ledGear, int gear)
        {
            var multiplier = 1;
            // Without vehicle info the multiplier stays 1, which means one digit per gear and no
            // arrows.
            if (ObjectUtil.IsNotNull(_globalTelemetryService.VehicleInfo))
            {
                multiplier = _globalTelemetryService.VehicleInfo.multiplier;
            }
            // Example with multiplier 2: gear 3 gives 3 % 2 == 1, so isOdd is true, and gear 4
            // gives 0. With multiplier 1 every remainder is 0, so isOdd is always false.
            var isOdd = Math.Abs(gear) % multiplier == 1; //Es par o impar

            //Decidimos si gestionar las flechas o no segun el multiplicador
            if (multiplier == 1)  //No gestionamos flechas si es multiplicador 1
            {
                HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, false);
                HUDTools.SetActive(ledGear.LongGearArrow.gameObject, false);
            }
            else

            {
                // Positive odd gears light the short arrow and positive even gears the long one;
                // gear 0 and negative gears light neither.
                HUDTools.SetActive(ledGear.ShortGearArrow.gameObject, isOdd && gear != 0 && !(gear < 0)); //Si 0 ó negativo, no marcamos flecha ninguna
                HUDTools.SetActive(ledGear.LongGearArrow.gameObject, !isOdd && gear != 0 && !(gear < 0)); //Si 0 ó negativo, no marcamos flecha ninguna
            }

            //Calculamos desplaza
            var valueToDesplaza = (isOdd ? gear + 1 : gear)/multiplier;
            //Si es negativo  es marcha atrás
            valueToDesplaza = gear < 0 ? 9 : valueToDesplaza;

            // The digit index is (gear+1)/multiplier when isOdd, else gear/multiplier, so with
            // multiplier 2 gears 3 and 4 both light digit 2 and the arrow tells them apart. Any
            // negative gear lights index 9, and gear 0 lights index 0.
            for (var i = 0; i < ledGear.Numbers.Length; i++)
            {
                HUDTools.SetActive(ledGear.Numbers[i].gameObject,
                    i == valueToDesplaza && !(valueToDesplaza < 0)  //Si negativo no marcamos ningun digito
                    );
            }
        }

        private void SetVelocity()
        {
            SetKilometersPerHour(observerDescriptor.velocity, _telemetryService.GetValue(TelemetryId.Velocity));
        }

        private void SetKilometersPerHour(AbstractHComponentDescriptor.LedKilometer ledKilometer, float kilometer)
        {
            // Splits the truncated absolute speed into decimal digits: 123.7 gives unit 3, then
            // ten 12 so tenDigit 2, then ten 1 so hundredDigit 1. Speeds above 999 show only their
            // lowest three digits.
            var unit = Math.Abs((int) kilometer) % 10;
            var ten = Math.Abs((int) kilometer) / 10;
            var tenDigit = Math.Abs(ten) % 10;
            ten = Math.Abs(ten) / 10;
            var hundredDigit = Math.Abs(ten) % 10;

            // The unit sign is lit only for speeds above zero; a negative speed still shows its
            // absolute digits.
            if (ledKilometer.KilometerUnit != null)
                HUDTools.SetActive(ledKilometer.KilometerUnit.gameObject, kilometer > 0); //No marcamos nada con negativos

            for (var i = 0; i < ledKilometer.NumbersHundred.Length; i++)
            {
                HUDTools.SetActive(ledKilometer.NumbersHundred[i].gameObject, i == hundredDigit);
            }

            for (var i = 0; i < ledKilometer.NumbersTen.Length; i++)
            {
                HUDTools.SetActive(ledKilometer.NumbersTen[i].gameObject, i == tenDigit);
            }

            for (var i = 0; i < ledKilometer.NumbersUnit.Length; i++)
            {
                HUDTools.SetActive(ledKilometer.NumbersUnit[i].gameObject, i == unit);
            }
        }

        public void SetRPM(AbstractHComponentDescriptor.LedLoeaderTachometer rpmDescriptor, float rpm)
        {
            int value;
            // The "0000" format rounds to a whole number and pads to four characters, so 850.6
            // becomes "0851" and characters 3, 2, 1 and 0 feed the unit, ten, hundred and thousand
            // columns.
            var rpmString = rpm.ToString("0000");
            for (var i = 0; i < rpmDescriptor.NumbersUnit.Length; i++)
            {
                int.TryParse(rpmString.Substring(3, 1), out value);
                HUDTools.SetActive(rpmDescriptor.NumbersUnit[i].gameObject, i == value);
            }

            for (var i = 0; i < rpmDescriptor.NumbersTen.Length; i++)
            {
                int.TryParse(rpmString.Substring(2, 1), out value);
                HUDTools.SetActive(rpmDescriptor.NumbersTen[i].gameObject, i == value);
            }

            for (var i = 0; i < rpmDescriptor.NumbersHundred.Length; i++)
            {
                int.TryParse(rpmString.Substring(1, 1), out value);
                HUDTools.SetActive(rpmDescriptor.NumbersHundred[i].gameObject, i == value);
            }

            for (var i = 0; i < rpmDescriptor.NumbersUnitThousand.Length; i++)
            {
                int.TryParse(rpmString.Substring(0, 1), out value);
                HUDTools.SetActive(rpmDescriptor.NumbersUnitThousand[i].gameObject, i == value);
            }

            // When present, the decimal point and rpm indicator are switched on in every call,
            // whatever the value.
            if (rpmDescriptor.Point != null)
                HUDTools.SetActive(rpmDescriptor.Point.gameObject, true);

            if (rpmDescriptor.RPMIndicator != null)
                HUDTools.SetActive(rpmDescriptor.RPMIndicator.gameObject, true);

        }
    }
}
