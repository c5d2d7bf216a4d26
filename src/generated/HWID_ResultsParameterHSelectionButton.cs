/*
 * Turns a HUD selection button into either a results parameter or one of that parameter's values,
 * depending on the type of data it gets. ApplyData sends a ResultsParam to SetValue and a
 * ResultsParamValue to SetValues, and records which level is active in _menuLevel2.
 * ProcessOnSelect then publishes whichever object matches that level on eventHUB. ProcessOnClick
 * publishes the parameter's values, to open the next level, only at the first level.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HWID_ResultsParameterHSelectionButton : HSelectionButton
    {
        [Inject]
        protected IContextService _context;

        [Tooltip("Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar")]
        public string[] ListenParametersIDs;

        private ResultsParam _currentParameter;
        private ResultsParamValue _currentParameterValue;

        /// <summary>
        /// False means the button holds a ResultsParam, true means it holds a ResultsParamValue;
        /// only ApplyData changes it.
        /// </summary>
        private bool _menuLevel2 = false;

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
            }
        }

        public override void ApplyData(object data)
        {
            // Null data is logged and the earlier state is kept; data of any other type is ignored
            // without a log.
            if (data == null)
            {
                logger.LogError(logTag, "Component HWID_ResultsParameterHSelectionButton doesn't support data type [null]");
            }
            else if (data is ResultsParam)
            {
                _menuLevel2 = false;
                ResultsParam auxEP = data as ResultsParam;
                SetValue(auxEP);
            }
            else if (data is ResultsParamValue)
            {
                _menuLevel2 = true;
                ResultsParamValue auxEPV = data as ResultsParamValue;
                SetValues(auxEPV);
            }
        }

        public override void ProcessOnSelect()
        {
            if (!_menuLevel2) eventHUB.Publish(_currentParameter); else eventHUB.Publish(_currentParameterValue);
        }

        public override void ProcessOnClick()
        {
            // Only first-level buttons with at least one value publish them; clicks on value-level
            // buttons do nothing.
            if (!_menuLevel2 && _currentParameter.Values.Length != 0)
            {
                eventHUB.Publish(_currentParameter.Values);
            }
        }

        protected void SetValue(ResultsParam td)
        {
            _currentParameter = td;
            // The parameter is published as soon as it is applied, before its labels are filled.
            eventHUB.Publish<ResultsParam>(_currentParameter);

            //Set button title
            ButtonTitle.text = _localization.Get(_currentParameter.Title);
            name = "Param_" + ButtonTitle.text;
            // A parameter without a value shows "0".
            if (ObjectUtil.IsNotNull(_currentParameter.value)) SelectionValueLabel.text = _currentParameter.value; else SelectionValueLabel.text = "0";
            Color c;
            // The color string is read as an HTML color, and its result is used for both labels
            // without checking whether the parse succeeded.
            ColorUtility.TryParseHtmlString(_currentParameter.Color, out c);
            ButtonTitle.color = c;
            SelectionValueLabel.color = c;

        }
        /// <summary>
        /// This method will process all data in the exercise parameter :D
        /// </summary>
        /// <param name="td"></param>
        protected void SetValues(ResultsParamValue td)
        {
            _currentParameterValue = td;

            //Set button title
            ButtonTitle.text = _localization.Get(_currentParameterValue.Title);
            name = "Param_" + ButtonTitle.text;

            // Values in the RESULTS_STATISTICS or OBJECTIVES categories show the localized value
            // alone; any other category, or none, gets an "x" prefix, so a localized "3" shows as
            // "x3".
            if (ObjectUtil.IsNotNull(_currentParameterValue.Category) && (_currentParameterValue.Category.Equals("RESULTS_STATISTICS") || _currentParameterValue.Category.Equals("OBJECTIVES"))) SelectionValueLabel.text = _localization.Get(_currentParameterValue.Value); else SelectionValueLabel.text = "x" + _localization.Get(_currentParameterValue.Value);
        }
        /// <summary>
        /// Hides the inherited ToString with a static method that returns the full type name.
        /// </summary>
        public new static string ToString()
        {
            return typeof(HWID_ResultsParameterHSelectionButton).ToString();
        }

        /// <summary>
        /// Left empty, so refreshing leaves the button unchanged; only ApplyData updates it.
        /// </summary>
        public override void RefreshData(object data)
        {
        }
    }
}
