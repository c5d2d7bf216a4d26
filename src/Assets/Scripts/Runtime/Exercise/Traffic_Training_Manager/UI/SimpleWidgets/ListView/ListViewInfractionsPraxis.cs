/*
 * Sets up a UIWidgets list of ResultsParamValue items whose data source compares items by
 * ascending ID, with that setup done at most once.
 */
using TellaDor.Configuration;
using System;
using UIWidgets;

namespace TrainingManager.UI
{
    public class ListViewInfractionsPraxis : ListViewCustom<ListViewInfractionPraxisComponent, ResultsParamValue>
    {

        bool isListViewCustomSampleInited = false;

        System.Comparison<ResultsParamValue> itemsComparison =
            (x, y) => x.ID.CompareTo(y.ID);

        public override void Init()
        {
            // Init can be called more than once, so the flag makes later calls return before
            // base.Init runs again.
            if (isListViewCustomSampleInited)
            {
                return;
            }

            isListViewCustomSampleInited = true;

            base.Init();

            DataSource.Comparison = itemsComparison;
        }

    }
}
