/*
 * Base class for dashboard panel components that show vehicle values read from the data bus as
 * image visibility, segmented bars and animated needles. InitializeComponent runs the base setup,
 * then InitDict, SubscribeToBus and SetInitialValues, which subclasses override to register images
 * with AddSprite and hook bus events. Each registered needle runs an endless per-frame coroutine
 * through the coroutine service. It maps the current value into the needle's angle range and eases
 * the pivot toward it. Close stops this component's coroutines, unsubscribes and empties the image
 * map, and Unity's OnDestroy calls it.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using System.Linq;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class TruckPanelHandler : AbstractHComponent
    {
        /// <summary>
        /// Fallback easing rate, used when a needle's Velocity is 0; multiplied by Time.deltaTime
        /// it becomes the Lerp factor.
        /// </summary>
        protected float _needleVelocity = 5;

        [Inject]
        protected IDataBusService databus;

        [Inject]
        protected IVehicleDatabaseService vehicledb;

        [Inject]
        protected VehicleDynamics.IVehicleService ioc;

        [Inject]
        protected ICoroutineService coroutineService;

        /// <summary>
        /// Each bus key maps to every image whose visibility follows that key, so one key can drive
        /// several images.
        /// </summary>
        protected Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

        public override void ShowComponent(object screenData)
        {
            //! No tocar esta función
            //No poner nada aquí, tiene que asociarse a una señal en el editor
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            InitDict();
            SubscribeToBus();
            SetInitialValues();
        }

        protected virtual void InitDict()
        {
            // Replaces the map on every initialisation, discarding any images added before it.
            sprites = new Dictionary<DataBusKey, List<Image>>();
        }

        protected void AddSprite(DataBusKey key, Image sprite)
        {
            // Recreates the map if Close has set it to null; adding the same image twice stores it
            // twice.
            if (sprites == null)
                sprites = new Dictionary<DataBusKey, List<Image>>();

            if (!sprites.ContainsKey(key))
                sprites.Add(key, new List<Image>());

            sprites[key].Add(sprite);
        }

        protected virtual void SubscribeToBus()
        { }

        protected virtual void UnsubscribeToBus()
        { }

        protected virtual void SetInitialValues()
        { }

        protected T GetValue<T>(DataBusKey id, T defaultValue)
        {
            DataBusObject dataBusObject;
            if (databus.TryRead(id, out dataBusObject))
            {
                // Unboxing needs the stored value to be exactly T, otherwise the cast throws; a
                // missing key returns defaultValue.
                return (T)dataBusObject.Value;
            }
            else return defaultValue;
        }

        //punto de entrada al panel para modificaciones externas.
        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Throws if no image was registered for the key, and the bus value must be a boxed
            // bool.
            foreach (var img in sprites[dataBusObject.Id])
            {
                SetActive(img, (bool)dataBusObject.Value);
            }
        }

        public void SetActive(Image sprite, bool set)
        {
            var newColor = sprite.color;
            // Only alpha changes, so a hidden image stays enabled and keeps its RGB colour.
            newColor.a = set ? 1 : 0;
            sprite.color = newColor;
        }

        protected float NeedleValueFor(DataBusKey id)
        {
            DataBusObject dataBusObject;
            if (databus.TryRead(id, out dataBusObject))
            {
                // The stored value must be a boxed float, and a missing key reads as 0.
                return (float)dataBusObject.Value;
            }
            return 0;
        }

        public void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // Every registration starts its own coroutine owned by this component, and
            // UnRegisterNeedle stops all of them together.
            coroutineService.StartCoroutine(this, SmoothRotation(needle, needleValue));
        }

        public void UnRegisterNeedle()
        {
            coroutineService.StopAllCoroutines(this);
        }

        protected IEnumerator<float> SmoothReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Works on the raw 0 to 360 Euler angle without normalising, and the loop ends once
            // within 0.1 degrees of the target.
            var currentValue = needle.Pivot.localEulerAngles.z;
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

            //Abs(destino - actual) < 0.1 Salma del bucle
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

                yield return CoroutineUtils.WaitForTheNextFrame();

                //destino - actual < 0.1 Valor objetivo
                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else //No alnazado el objetivo
                {
                    currentValue = Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime); //(Esta ecuacion es un interpolado lineal del actual a destino)

                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        /// <summary>
        /// Se ejecuta al registrar una aguja
        /// Parte desde la rotacio actual y le asigna la nueva
        /// </summary>
        protected IEnumerator<float> SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // Unity reports localEulerAngles.z in 0 to 360, so 350 becomes -10 here and easing
            // toward 10 turns 20 degrees instead of 340.
            var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));

            while (true)
            {
                //Angulo destino entre -180 y 180
                destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)));

                // The target is sampled before the frame wait, so the needle follows values read
                // one frame earlier.
                yield return CoroutineUtils.WaitForTheNextFrame();

                //Destino - Actual < 0.1 Valor objetivo
                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else //Valor no alcanzado
                {
                    // With velocity 5 and deltaTime 0.02 the factor is 0.1, so each frame covers a
                    // tenth of the remaining gap; Lerp caps the factor at 1.
                    currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue,
                                                                (needle.Velocity != 0 ? needle.Velocity : _needleVelocity)
                                                                * Time.deltaTime));      //Interpolacion del actual a destino

                    SetRotation(needle.Pivot, currentValue);
                }
            }
        }

        /// <summary>
        /// Calculo de la rotacion destino.
        /// Valores SNapshot del vehiculo
        /// </summary>
        /// <param name="needle">Descriptor de la aguja</param>
        /// <param name="value">Valor en crudo del elemento ({Velocidad, RPM cigue√±al,..})</param>
        /// <returns></returns>
        protected float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            // Linear map from value range to angle range: with MinValue 0, MaxValue 120,
            // MinValueRotation 90 and MaxValueRotation -90, a value of 60 gives 90 + (-180/120)*60
            // = 0.
            return needle.MinValueRotation + (needle.MaxValueRotation - needle.MinValueRotation) / (needle.MaxValue - needle.MinValue) * (value - needle.MinValue);
        }

        public void SetRotation(Transform pivot, float rotation)
        {
            pivot.localEulerAngles = Vector3.forward * rotation;
        }

        protected float KeepAngleInBounds(float currentValue)
        {
            while (currentValue > 180)
            {
                currentValue = currentValue - 360;
            }
            while (currentValue < -180)
            {
                currentValue = currentValue + 360;
            }

            return currentValue;
        }

        protected float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Taking the absolute value makes negative readings deflect the same as positive ones,
            // and the clamp keeps the needle within its angle range.
            return Mathf.Clamp(Mathf.Abs(value.Invoke()), needle.MinValue, needle.MaxValue);
        }

        protected virtual void Close()
        {
            coroutineService.StopAllCoroutines(this);
            UnsubscribeToBus();
            // Keys are copied with ToList because assigning sprites[key] while enumerating Keys
            // would invalidate the enumerator.
            foreach (var key in sprites.Keys.ToList())
            {
                sprites[key].Clear();
                sprites[key] = null;
            }
            sprites.Clear();
            // AddSprite recreates the map if it is used again after Close.
            sprites = null;
        }

        private void OnDestroy()
        {
            Close();
        }

        protected void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
            var img = (float)dataBusObject.Value;

            var minValue = bar.MinValue;
            var maxValue = bar.MaxValue;

            for (var i = 0; i < bar.BarComponents.Length; i++)
            {
                // Segment i lights when the value reaches min + i*(max-min)/count; with min 0, max
                // 100 and 4 segments the thresholds are 0, 25, 50 and 75, so 60 lights the first
                // three.
                SetActive(bar.BarComponents[i], (img >= ((maxValue - minValue) / bar.BarComponents.Length) * i + minValue));
            }
        }
    }
}
