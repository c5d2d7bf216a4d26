/*
 * Base for the vehicle input modules. Init stores the vehicle, its VehicleBase and the input
 * service, and the helpers below use those to read buttons and axes and to write integer values
 * into the vehicle base data on the Input channel. Subclasses override Update, FixedUpdate and
 * Dispose as needed, and IsReady reports when the stored references are present.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    public abstract class BaseInputModule
    {
        /// <summary>
        /// Starts false, and nothing in this class reads it, so each subclass decides whether to
        /// honour it, as DoorsInput.Update does.
        /// </summary>
        public bool enabled = false;

        protected VehicleBase vehicleBase;
        protected Vehicle vehicle;
        protected IInputService inputService;

        /// <summary>
        /// Cached by IsReady once both references are present, and nothing here sets it back to
        /// false.
        /// </summary>
        protected bool isReady = false;

        /// <summary>
        /// Pairs an action with the value that SetListValue writes or passes on when that action's
        /// button goes down; name serves only as a label.
        /// </summary>
        [Serializable]
        public class InputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;
            public int value;

            public InputToValue(string name, int value, int actionId)
            {
                this.name = name;
                this.value = value;
                this.actionId = actionId;
            }
        }

        [Serializable]
        public class SeveralInputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int[] actionsId;
            public int value;
        }

        /// <summary>
        /// Must run before any helper is used, since the helpers dereference vehicleBase and
        /// inputService without checking them.
        /// </summary>
        public virtual void Init(Vehicle v, IInputService inputService)
        {
            this.vehicle = v;
            this.vehicleBase = v.VehicleBase;
            this.inputService = inputService;
        }

        public virtual void FixedUpdate() { }

        public virtual void Update() { }

        /// <summary>
        /// Re-checks on every call until both references are found, then keeps returning true
        /// without checking again.
        /// </summary>
        public virtual bool IsReady()
        {
            if (!isReady)
            {
                isReady = ObjectUtil.IsNotNull(vehicleBase) && ObjectUtil.IsNotNull(inputService);
            }
            return isReady;
        }

        /// <summary>
        /// List order is priority: the first entry whose button went down wins and the loop stops
        /// there. If no button went down, nothing is written and the channel keeps its previous
        /// value.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, int id)
        {
            foreach (InputToValue inputToValue in inputList)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    SetValue(id, inputToValue.value);
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match rule as the overload above, but hands the matched value to the callback
        /// instead of writing it to the data channel.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, Action<int> doWithValue)
        {
            foreach (InputToValue inputToValue in inputList)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    doWithValue(inputToValue.value);
                    break;
                }
            }
        }

        /// <summary>
        /// The axis float goes through Utils.Float2ODBII with a factor of 10000 before it is stored
        /// as an integer on the Input channel.
        /// </summary>
        protected void SetAxisValue(int axisId, int idValue)
        {
            float floatValue = inputService.GetAxis(axisId);
            int intValue = Utils.Float2ODBII(floatValue, 10000f);

            SetValue(idValue, intValue);
        }

        /// <summary>
        /// The gate reads axis 27 itself, not axisId. For example, with axis 27 at 0.3 the value 0
        /// is written whatever axisId reads, and from 0.5 upward the scaled axisId value is
        /// written.
        /// </summary>
        protected void SetReversedClutch(int axisId, int idValue)
        {
            float floatValue = inputService.GetAxis(axisId);
            int intValue = Utils.Float2ODBII(floatValue, 10000f);

            if (inputService.GetAxis(27) < 0.5f)
            {
                SetValue(idValue, 0);
            }
            else
            {
                SetValue(idValue, intValue);
            }
        }

        /// <summary>
        /// Every write from this class goes to Channel.Input.
        /// </summary>
        protected void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(Channel.Input, idValue, value);
        }

        protected int GetData(int idValue)
        {
            return GetData(Channel.Input, idValue);
        }

        /// <summary>
        /// Unlike the one-argument overload, this one can read any channel.
        /// </summary>
        protected int GetData(int idChannel, int idValue)
        {
            return vehicleBase.data.Get(idChannel, idValue);
        }

        protected bool IsButtonDown(int actionId)
        {
            return inputService.GetButtonDown(actionId);
        }

        protected bool IsButton(int actionId)
        {
            return inputService.GetButton(actionId);
        }

        public virtual void Dispose() { }
    }
}
