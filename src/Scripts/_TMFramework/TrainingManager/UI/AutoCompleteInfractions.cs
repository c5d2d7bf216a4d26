/*
 * Autocomplete matching for ResultsParamValue items that compares each item's ShowValueAs with the
 * input field text. With CaseSensitive off, both sides are lowered first, so input "spe" matches
 * "Speed" through Startswith and "overspeed" through Contains.
 */
using UIWidgets;
using TellaDor.Configuration;

namespace TrainingManager.UI
{
    public class AutoCompleteInfractions : AutocompleteCustom<ResultsParamValue, ListViewInfractionPraxisComponent, ListViewInfractionsPraxis>
    {
        public override bool Contains(ResultsParamValue value)
        {
            if (CaseSensitive)
            {
                return value.ShowValueAs.Contains(InputField.text);
            }
            return value.ShowValueAs.ToLower().Contains(InputField.text.ToLower());
        }

        public override bool Startswith(ResultsParamValue value)
        {
            if (CaseSensitive)
            {
                return value.ShowValueAs.StartsWith(InputField.text);
            }
            return value.ShowValueAs.ToLower().StartsWith(InputField.text.ToLower());
        }

        protected override string GetStringValue(ResultsParamValue value)
        {
            return value.ShowValueAs;
        }
    }
}
