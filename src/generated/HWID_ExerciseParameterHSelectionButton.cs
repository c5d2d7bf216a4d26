/*
 * A selection button that shows an exercise parameter's title and current value and cycles through
 * its values with left and right moves. When the parent implements ICanStoreParameters, it writes
 * the chosen value into the parent, keyed by the parameter's Alias or by key when Alias is empty.
 * ApplyData resets to the first value and publishes the parameter and that value on the event hub.
 * RefreshData does the same through SetOptions, which publishes a copied RefreshParamValues.
 * SetExerciseParam updates the label and store without publishing. ProcessOnSelect republishes the
 * parameter, then the value, substituting "-1" when the stored value differs.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HWID_ExerciseParameterHSelectionButton : HSelectionButton
    {
        [Inject]
        protected IContextService _context;

        protected bool _canStoreParams;
        protected ICanStoreParameters _storeParams;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        private ExerciseParam currentParameter;
        private ExerciseParamValue currentParameterValue;
        /// <summary>
        /// True when the parameter has exactly one value. The arrows then do nothing and the label
        /// has no "&lt; &gt;" around it.
        /// </summary>
        private bool currentParameterUniqueValue;
        /// <summary>
        /// Position in currentParameter.Values. It wraps in both directions when moved by the
        /// arrows.
        /// </summary>
        private int currentParamIndex;

        private ExerciseParam currentOption;
        private ExerciseParamValue currentOptionValue;
        private bool currentOptionUniqueValue;
        /// <summary>
        /// Only ever set to 0, in RefreshData, so SetOptions always starts from the first value.
        /// </summary>
        private int currentOptionIndex;

        private AbstractHComponent _ParentComponent;

        public override AbstractHComponent ParentComponent
        {
            get
            {
                return _ParentComponent;
            }
            set
            {
                _ParentComponent = value;
                _storeParams = value as ICanStoreParameters;
                // The store is optional. Without one, labels and publications still update, but
                // nothing is written to the parent.
                _canStoreParams = _storeParams != null;
                if (!_canStoreParams)
                {
                    logger.Log("HWID_ExerciseParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters");
                }
            }
        }


        public override void ApplyData(object data)
        {
            ExerciseParam auxEP = data as ExerciseParam;

            if (auxEP == null)
            {
                logger.LogError(logTag, "Component HWID_ExerciseParameterHSelectionButton doesn't support data type [" + (data == null ? "null" : data.GetType().ToString()) + "]");
            }
            else
            {
                // An empty array is logged but still passed on, so SetValues shows "-" and stores
                // an empty string. A null array returns after logging.
                if (auxEP.Values == null || auxEP.Values.Length == 0)
                {
                    logger.LogError(logTag, "No Param Values");
                    if (auxEP.Values == null)
                    {
                        return;
                    }
                }

                // Resets the position so a newly applied parameter always opens on its first
                // value.
                currentParamIndex = 0;

                SetValues(auxEP);

            }
        }

        public override void RefreshData(object data)
        {
            ExerciseParam auxEP = data as ExerciseParam;

            if (auxEP == null)
            {
                logger.LogError(logTag, "Component HWID_ExerciseParameterHSelectionButton doesn't support data type [" + (data == null ? "null" : data.GetType().ToString()) + "]");
            }
            else
            {
                if (auxEP.Values == null || auxEP.Values.Length == 0)
                {
                    logger.LogError(logTag, "No Param Values");
                    if (auxEP.Values == null)
                    {
                        return;
                    }
                }

                // Resets the option position before SetOptions reads it.
                currentOptionIndex = 0;

                SetOptions(auxEP);

            }
        }

        /// <summary>
        /// The parameter is published first. The value follows only when a store exists, it holds
        /// an entry for the parameter's key, and a current value exists.
        /// </summary>
        public override void ProcessOnSelect()
        {
            eventHUB.Publish(currentParameter);

            if (_storeParams != null)
            {
                if (_storeParams.GetParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias) != null && currentParameterValue != null)
                {
                    // The stored entry is compared with Equals against the value's Value string.
                    if (_storeParams.GetParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias).Equals(currentParameterValue.Value))
                    {
                        eventHUB.Publish(currentParameterValue);
                    }
                    else
                    {
                        // On a mismatch, the value object is published with Value temporarily set
                        // to "-1" and then restored. Any reference kept past Publish sees the
                        // original value again.
                        var originalValue = currentParameterValue.Value;
                        currentParameterValue.Value = "-1";
                        eventHUB.Publish(currentParameterValue);
                        currentParameterValue.Value = originalValue;
                    } 
                }
            }
        }

        /// <summary>
        /// Writes straight to the store without touching the label, the index or the event hub.
        /// </summary>
        public void SetParamValue(string key, string value)
        {
            if (_storeParams != null)
            {
                _storeParams.StoreParameter(key, value);
            }
        }

        public void SetExerciseParam(ExerciseParam p)
        {
            SetValuesWithoutPublish(p);
        }

        /// <summary>
        /// Mirrors SetValues without any publication and always restarts at the first value.
        /// </summary>
        protected void SetValuesWithoutPublish(ExerciseParam td)
        {
            currentParameter = td;

            //Set button title
            ButtonTitle.text = _localization.Get(currentParameter.Title);
            name = "Param_" + ButtonTitle.text;

            currentParamIndex = 0;

            if (td.Values.Length != 0)
            {
                //Valores a mostrar
                currentParameterValue = td.Values[currentParamIndex];
                // Example: a parameter with one value sets this true, so the arrows do nothing and
                // the label shows the plain value.
                currentParameterUniqueValue = (td.Values.Length == 1);

                //Set current parameter
                SetCurrentParamValueWithoutPublish(currentParameterValue);
            }
            else
            {
                SelectionValueLabel.text = "-";
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                }
            }


        }

        private void SetCurrentParamValueWithoutPublish(ExerciseParamValue currentTP)
        {
            if (currentTP != null)
            {
                // Example: if ShowValueAs localizes to "Low" and there are several values, the
                // label reads "< Low >". With a single value it reads "Low".
                SelectionValueLabel.text = (currentParameterUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentParameterUniqueValue ? string.Empty : " >");

                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, currentTP.Value);
                    currentParameterValue = currentTP;
                }
            }
        }

        /// <summary>
        /// This method will process all data in the exercise parameter :D
        /// </summary>
        /// <param name="td"></param>
        protected void SetValues(ExerciseParam td)
        {
            // Publishes the parameter before its value, so listeners receive them in that order.
            // The current index is used as is: ApplyData has reset it to 0, but
            // ForceParamPublication keeps the existing index.
            currentParameter = td;
            eventHUB.Publish(currentParameter);

            //Set button title
            ButtonTitle.text = _localization.Get(currentParameter.Title);
            name = "Param_" + ButtonTitle.text;

            if (td.Values.Length != 0)
            {
                //Valores a mostrar
                currentParameterValue = td.Values[currentParamIndex];
                currentParameterUniqueValue = (td.Values.Length == 1);

                //Set current parameter
                SetCurrentParamValue(currentParameterValue);
            }
            else
            {
                SelectionValueLabel.text = "-";
                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                }
            }


        }

        /// <summary>
        /// Re-runs SetValues so the parameter and its current value are published again.
        /// </summary>
        public void ForceParamPublication(ExerciseParam exerciseParam)
        {
            ExerciseParam auxEP = exerciseParam;
            SetValues(auxEP);
        }

        private void SetCurrentParamValue(ExerciseParamValue currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = (currentParameterUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentParameterUniqueValue ? string.Empty : " >");

                if (_storeParams != null)
                {
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, currentTP.Value);
                    currentParameterValue = currentTP;
                }
                // Publication happens even when no store exists.
                eventHUB.Publish(currentTP);
            }
        }

        /// <summary>
        /// This method will process all data in the exercise parameter :D
        /// </summary>
        /// <param name="td"></param>

        protected void SetOptions(ExerciseParam td)
        {
            // Without a title text, the whole refresh is skipped, including the store write.
            if (ButtonTitle != null)
            {
                // Both fields point to the same parameter, so arrow moves after a refresh cycle
                // through its values.
                currentParameter = currentOption = td;

                //Set button title
                ButtonTitle.text = _localization.Get(currentOption.Title);
                name = "Param_" + ButtonTitle.text;

                if (td.Values.Length != 0)
                {
                    //Valores a mostrar
                    currentOptionValue = td.Values[currentOptionIndex];
                    currentOptionUniqueValue = (td.Values.Length == 1);

                    // The first value's fields are copied into a RefreshParamValues. That copy,
                    // not the array entry, becomes currentParameterValue in the store branch of
                    // SetCurrentOptionValue, so ProcessOnSelect's temporary "-1" edit applies to
                    // the copy.
                    SetCurrentOptionValue(new RefreshParamValues(currentOptionValue.ID, currentOptionValue.Title, currentOptionValue.Description, currentOptionValue.Value, currentOptionValue.ShowValueAs, currentOptionValue.Icon, currentOptionValue.MiniIcon, currentOptionValue.Atlas, currentOptionValue.AdditionalInfo, currentOptionValue.HeadBackground));
                }
                else
                {
                    SelectionValueLabel.text = "-";
                    if (_storeParams != null)
                    {
                        _storeParams.StoreParameter(string.IsNullOrEmpty(currentParameter.Alias) ? currentParameter.key : currentParameter.Alias, string.Empty);
                    }
                }
            }
        }

        private void SetCurrentOptionValue(RefreshParamValues currentTP)
        {
            if (currentTP != null)
            {
                SelectionValueLabel.text = (currentOptionUniqueValue ? string.Empty : "< ") + _localization.Get(currentTP.ShowValueAs) + (currentOptionUniqueValue ? string.Empty : " >");

                if (_storeParams != null)
                {
                    // The key comes from currentOption, which SetOptions has just made the same
                    // parameter as currentParameter.
                    _storeParams.StoreParameter(string.IsNullOrEmpty(currentOption.Alias) ? currentOption.key : currentOption.Alias, currentTP.Value);
                    currentParameterValue = currentOptionValue = currentTP;
                }
                eventHUB.Publish(currentTP);
            }
        }

        #region Movement

        public override void OnMove(AxisEventData eventData)
        {
            // Left and right cycle values. Up and down are handled as no-ops, and the base OnMove
            // is not called for any direction.
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    LeftArrowClick();
                    break;
                case MoveDirection.Right:
                    RightArrowClick();
                    break;
                case MoveDirection.Up:
                    break;
                case MoveDirection.Down:
                    break;
            }
        }


        private ExerciseParamValue NextTeachingPlan()
        {
            if (currentParameter.Values.Length != 0)
            {
                // Example: with 3 values at index 2, (2+1)%3 gives 0, so the selection wraps to
                // the first value.
                currentParamIndex = ((currentParamIndex + 1) % currentParameter.Values.Length);
                return currentParameter.Values[currentParamIndex];
            }
            return null;
        }
        private ExerciseParamValue PreviousTeachingPlan()
        {
            if (currentParameter.Values.Length != 0)
            {
                // Adding Length keeps the left operand non-negative, because C# % keeps the
                // dividend's sign. Example: index 0 of 3 gives (0-1+3)%3 = 2.
                currentParamIndex = ((currentParamIndex - 1 + currentParameter.Values.Length) % currentParameter.Values.Length);
                return currentParameter.Values[currentParamIndex];
            }

            return null;
        }
        public virtual void LeftArrowClick()
        {
            // The arrows work only when the component is enabled, its GameObject is active, and
            // there is more than one value.
            if (this.enabled && HUDTools.GetActive(this.gameObject) && !currentParameterUniqueValue)
            {
                SetCurrentParamValue(PreviousTeachingPlan());
            }
        }
        public virtual void RightArrowClick()
        {
            if (this.enabled && HUDTools.GetActive(this.gameObject) && !currentParameterUniqueValue)
            {
                SetCurrentParamValue(NextTeachingPlan());
            }
        }
        #endregion
        public new static string ToString()
        {
            return typeof(HWID_ExerciseParameterHSelectionButton).ToString();
        }
    }
}
