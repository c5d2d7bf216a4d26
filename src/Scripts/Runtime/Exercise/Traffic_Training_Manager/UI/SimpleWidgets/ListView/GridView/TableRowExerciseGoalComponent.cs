/*
 * Table row that shows a goal's alias, text and repetition count, and logs which cell was clicked.
 * SetData keeps the bound goal in Value, and CellClicked reads Value to log it.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using System;
using Zenject;
using MoreMountains.Tools;

namespace TrainingManager.UI
{
	public class TableRowExerciseGoalComponent : ListViewItem, IResizableItem, IViewData<TMGoal>
	{
		[SerializeField]
		public Text GoalTitle;

		[SerializeField]
		public Text GoalVariable;

		[SerializeField]
		public InputField GoalRepetitions;

		[SerializeField]
		public Button DeleteButton;

		private TMGoalsComponentController _tmController;

		public TMGoal Value { get; set; }

		public override Graphic[] GraphicsForeground {
			get {
				return new Graphic[] {
					GoalTitle,
					GoalVariable,
					GoalRepetitions.textComponent,
					DeleteButton.image
				};
			}
		} 

		[Inject]
		void ResolveDependencies(TMGoalsComponentController tmController)
		{
			_tmController = tmController;
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="item">Item.</param>
		public void SetData(TMGoal item)
		{
			// Value is assigned before the checks, so when a null goal or a goal without an alias
			// blanks the row, Value still holds whatever was passed.
			Value = item;
			// Set data
			if (item == null)
			{
                ClearItem();
				return;
			}
			
			if(item.Alias == null)
			{
                ClearItem();
                return;
            }

			GoalVariable.text = item.Alias;
			GoalTitle.text = item.Text; 
			GoalRepetitions.text = item.Repetitions.ToString(); 

        }


        void ClearItem()
		{
			GoalTitle.text = string.Empty;
			GoalVariable.text = string.Empty;
			GoalRepetitions.text = string.Empty;
		}

        #region IResizableItem implementation

        /// <summary>
        /// Gets objects to resize.
        /// </summary>
        /// <value>Objects to resize.</value>
        public GameObject[] ObjectsToResize {
			// Only the title and variable cells are resized; the repetitions field and the delete
			// button keep their size.
			get {
				return new GameObject[] {
					GoalTitle.gameObject,
					GoalVariable.gameObject,
				};
			}
		}

		/// <summary>
		/// Called when cell are clicked.
		/// </summary>
		/// <param name="cellName">Cell name.</param>
		public void CellClicked(string cellName)
		{
				Debug.Log(string.Format("clicked row {0}, cell {1}", Index, cellName));

				// Cell01 logs the alias, Cell03 the repetition count, Cell02 logs nothing, and any
				// other name logs an unknown-cell message; Cell01 and Cell03 require a non-null
				// Value.
				switch(cellName)
				{
					case "Cell01":
						Debug.Log("cell value: " + Value.Alias);
						break;
					case "Cell02":
						break;
					case "Cell03":
						Debug.Log("cell value: " + Value.Repetitions);
						break;
				
					default:
						Debug.Log("cell value: <unknown cell>");
						break;
				}
			
		} 

		#endregion IResizableItem implementation
	}
}
