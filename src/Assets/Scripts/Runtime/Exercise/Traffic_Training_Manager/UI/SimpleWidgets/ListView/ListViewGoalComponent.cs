/*
 * List item for a goal's description; a null goal clears the text, and any other goal leaves the
 * displayed text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using Zenject;

namespace TrainingManager.UI
{
	public class ListViewGoalComponent : ListViewItem, IViewData<TMGoal>
	{
		[SerializeField]
		public Text GoalDescription;

		/// <summary>
		/// Only the description is listed as foreground.
		/// </summary>
		public override Graphic[] GraphicsForeground {
			get {
				return new Graphic[] {
					GoalDescription,
				};
			}
		}
     
        void ClearItem()
        {
            GoalDescription.text = string.Empty;
          
        }

       
        public void SetData(TMGoal item)
        {
            if (item == null)
            {
                ClearItem();
                return;
            }
           
        }
	}
}
