/*
 * Drives the pitch and roll needles of an inclinometer panel from the Pitching and Rolling bus
 * values. Each value is clamped to ±50 and applied as a negated z rotation.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class PPInclinometerHandler : TruckPanelHandler
    {
        private HDES_IG_InclinometerPanel _descInclinometerPanel;

        /// <summary>
        /// If the vehicle has no active inclinometer, the panel object is destroyed and nothing
        /// subscribes.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            var activeInclinometer = ioc.MainVehicle.GetComponentInVehicle<TellaDor.Vehicles.UserVehiclePickup>().activeInclinometer;

            if (!activeInclinometer)
            {
                Destroy(gameObject);
                return;
            }

            _descInclinometerPanel = (HDES_IG_InclinometerPanel)descriptor;

            if (isActiveAndEnabled) SubscribeToBus();
            SetInitialValues();
        }

        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            // Returns the default when the key has never been written.
            return databus.TryRead(id, out var dataBus) ? (T)dataBus.Value : defaultValue;
        }

        private void SetInitialValues()
        {

        }

        private void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
            databus.SubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
        }

        private void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
            databus.UnsubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
        }

        private void SetPitching(DataBusObject dataBusObject)
        {
            float nRot = (float)dataBusObject.Value;

            // Example: a value of 70 clamps to 50 and becomes a z rotation of -50.
            if (nRot > 50.0f)
            {
                nRot = 50.0f;
            }
            else if (nRot < -50.0f)
            {
                nRot = -50.0f;
            }

            _descInclinometerPanel.Pitching.transform.rotation = Quaternion.Euler(0f, 0f, nRot * -1);
        }

        private void SetRolling(DataBusObject dataBusObject)
        {
            float nRot = (float)dataBusObject.Value;

            if (nRot > 50.0f)
            {
                nRot = 50.0f;
            }
            else if (nRot < -50.0f)
            {
                nRot = -50.0f;
            }
            
            // Rolling rotates its rectTransform, where Pitching rotates its transform.
            _descInclinometerPanel.Rolling.rectTransform.rotation = Quaternion.Euler(0f, 0f, nRot * -1);
        }

        private void OnEnable() {
            // Enabling before InitializeComponent would otherwise subscribe handlers that
            // dereference a null descriptor.
            if (_descInclinometerPanel != null)
            {
                SubscribeToBus();
            }
        }

        private void OnDisable() {
            UnsubscribeToBus();
        }
    }
}
