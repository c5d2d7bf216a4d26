/*
 * Shows counts for the Infraction and Praxis categories, each as a row of fading bars and an "xN"
 * counter. On initialization it subscribes to Infraction writes on the data bus and fills both
 * rows from the infraction service. Each later write re-reads the total for the event's category
 * from the service. OnDestroy removes the bus subscription.
 */
using System;
using Assets;
using Boomlagoon.JSON;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_InfractionsBar : AbstractHComponent
    {
        public int maxValue = 4;

        private HDES_IG_InfractionsBar infractionBarDescriptor;

        [Inject]
        protected IDataBusService databus;

        [Inject]
        private IInfractionService infractionService;

        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            infractionBarDescriptor = (HDES_IG_InfractionsBar)descriptor;
            SubscribeToBus();
            SetInitialValues();
        }

        private void SetInfractionErrors(int number)
        {
            for (int i = 0; i < infractionBarDescriptor.infractionBars.Length; i++)
            {
                // Bar i is opaque when i is less than the count, fading over 0.4 s. A count of 2
                // with 4 bars shows bars 0 and 1. A count above the bar count fills every bar
                // while the counter still shows the full number, such as "x6".
                infractionBarDescriptor.infractionBars[i].CrossFadeAlpha(i < number ? 1 : 0, 0.4f, false);
            }

            infractionBarDescriptor.counterInfraction.text = "x" + number;
        }

        private void SetDrivingErrors(int number)
        {
            for (int i = 0; i < infractionBarDescriptor.errorBars.Length; i++)
            {
                infractionBarDescriptor.errorBars[i].CrossFadeAlpha(i < number ? 1 : 0, 0.4f, false);
            }

            infractionBarDescriptor.counterError.text = "x" + number;
        }

        #region Suscripción Bus de Datos

        private void SubscribeToBus()
        {
            // SetErrors is registered for Infraction writes only; the same method is removed in
            // OnDestroy.
            databus.SubscribeOnWriteValue(DataBusKey.Infraction, SetErrors);
        }

        private void UnsubscribeToBus()
        {
            databus.UnsubscribeOnWriteValue(DataBusKey.Infraction, SetErrors);
        }
        #endregion

        private void SetInitialValues()
        {
            SetInfractionErrors(infractionService.Count(Category.Infraction));
            SetDrivingErrors(infractionService.Count(Category.Praxis));
        }

        #region Data Bus Events
        private void SetErrors(DataBusObject data)
        {
            // The bus value is cast to InfractionEventData; events in any other category change
            // nothing.
            if (data.Id.Equals(DataBusKey.Infraction))
            {
                if (((InfractionEventData)data.Value).Category.Equals(Category.Infraction))
                {
                    // Uses the service's total rather than anything carried in the event, so the
                    // bar always matches the service count.
                    SetInfractionErrors(infractionService.Count(Category.Infraction));
                }
                else if (((InfractionEventData)data.Value).Category.Equals(Category.Praxis))
                {
                    SetDrivingErrors(infractionService.Count(Category.Praxis));
                }
            }

        }
        #endregion

        /// <summary>
        /// Returns the bus value cast to T, or defaultValue when the key has not been written; a
        /// mismatched type throws InvalidCastException.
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

        /// <summary>
        /// Removes the handler so the bus no longer calls SetErrors on a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            UnsubscribeToBus();
        }
    }

}
