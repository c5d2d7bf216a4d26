/*
 * List item that shows an infraction result's ID, title and description, and blanks all three
 * fields for a null item.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;

namespace TrainingManager.UI
{
    public class ListViewInfractionPraxisComponent : ListViewItem, IViewData<ResultsParamValue>
    {
        [SerializeField]
        public Text InfractionId;

        [SerializeField]
        public Text InfractionTitle;

        [SerializeField]
        public Text InfractionDescription;

        public override Graphic[] GraphicsForeground
        {
            get
            {
                // Only the ID text is listed as foreground, so only it takes the list's foreground
                // colours; title and description are left out.
                return new Graphic[]
                {
                    InfractionId
                };
            }
        }

        public void SetData(ResultsParamValue item)
        {
            if (item == null)
            {
                ClearItem();
                return;
            }

            InfractionId.text = item.ID;
            InfractionTitle.text = item.Title;
            InfractionDescription.text = item.Description;
        }

        private void ClearItem()
        {
            InfractionId.text = String.Empty;
            InfractionTitle.text = String.Empty;
            InfractionDescription.text = String.Empty;
        }
    }
}
