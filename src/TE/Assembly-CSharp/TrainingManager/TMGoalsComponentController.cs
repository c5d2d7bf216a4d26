/*
 * Keeps the exercise's goal table in step with DataSources.SelectedGoals. The list is built from
 * the loaded exercise's goals at injection and rebuilt by Refresh after a goal is stored. It is
 * also replaced whenever an exercise template finishes loading. Two selections are tracked: the
 * row picked in the table and the row picked in the goals dialog. AcceptGoal adds the dialog's
 * pick to the table unless its alias is already present, while delete and repetition edits act on
 * the table's pick.
 */
using System.Linq;
using UIWidgets;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using Zenject;

namespace TrainingManager
{
	public class TMGoalsComponentController : MonoBehaviour
	{
		DataSources						_dataSources;

		public UI.GoalsDialog			GoalsDialog;
		public UI.TableExerciseGoals	TableTmExerciseGoals;
		/// <summary>
		/// Row selected in the exercise table; the target of delete and repetition edits.
		/// </summary>
		TMGoal							  _currentSelectedGoal;
		/// <summary>
		/// Row selected in the goals dialog list; the goal AcceptGoal adds.
		/// </summary>
		TMGoal							  _currentSourceGoal;

		bool							_dirty;

		ITrainingManagerEditorGlobalService			_tmGlobalService;
		TMDialogManager													_dialogManager;

		[Inject]
		void Construct(ITrainingManagerEditorGlobalService tmGlobalService, TMDialogManager dialogManager)
		{
			_tmGlobalService = tmGlobalService;
			_dialogManager = dialogManager;
			// Registers with the dialog manager so that its StoreGoal can call Refresh.
			_dialogManager.SetGoalsController(this);
			_dataSources = tmGlobalService.DataSources;

			InitGoals(tmGlobalService);
			
			// The table binds to this list instance, so whenever SelectedGoals is replaced the
			// DataSource has to be reassigned, as Refresh and the template handler do.
			TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
			_tmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
		}

		void OnDestroy()
		{
			_tmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
		}
		void InitGoals(ITrainingManagerEditorGlobalService tmGlobalService)
		{
			// With no loaded exercise, or with null goals, it starts from an empty list.
			if (tmGlobalService.Exercise != null  && tmGlobalService.Exercise.TrainingManagerExercise.Goals != null)
				_dataSources.SelectedGoals = new ObservableList<TMGoal>(tmGlobalService.Exercise.TrainingManagerExercise.Goals, true);
			else
			{
				_dataSources.SelectedGoals = new ObservableList<TMGoal>(true);
			}
		}
		/// <summary>
		/// Rebuilds from the exercise's current goals, localizes them through the concrete service
		/// and rebinds the table.
		/// </summary>
		public void Refresh()
		{
			_dataSources.SelectedGoals.Clear();
			_dataSources.SelectedGoals = null;
			
			InitGoals(_tmGlobalService);
			(_tmGlobalService as TrainingManagerEditorGlobalService).LocalizeGoals(_dataSources.SelectedGoals.ToList());
			
			TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
		}

		void HandleOnLoadExerciseTemplateSuccess()
		{
			if (_dataSources.SelectedGoals != null)
				_dataSources.SelectedGoals.Clear();

			var tmExercise = _tmGlobalService.Exercise.TrainingManagerExercise;
			_dataSources.SelectedGoals = new ObservableList<TMGoal>(tmExercise.Goals, true);
			TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
		}


		public void Save()
		{
		}

		public void ShowGoalsPopup()
		{
			_dialogManager.OpenGoalDialog();
		}

		public void AcceptGoal()
		{
			if (ObjectUtil.IsNull(_currentSourceGoal))
			{
				_dialogManager.CloseGoalsDialog();
				return;
			}

			// The alias match is exact and case-sensitive. With "Stop" in the table, picking
			// "Stop" again adds nothing and clears the table selection, while "stop" would be
			// added.
			var exists = TableTmExerciseGoals.DataSource.Any(f => f.Alias != null && f.Alias == _currentSourceGoal.Alias);
			
			if (exists)
			{
				UnityEngine.Debug.Log("Ya existe!!!");
				_currentSelectedGoal = null;
			}
			else
			{

				_currentSelectedGoal = _currentSourceGoal;
				// New goals start at one repetition and become the selected last row.
				_currentSelectedGoal.Repetitions = 1;
				_dataSources.SelectedGoals.Add(_currentSelectedGoal);
				TableTmExerciseGoals.Select(_dataSources.SelectedGoals.Count - 1);
			}
			_dialogManager.CloseGoalsDialog();
		}

		public void CancelGoal()
		{
			_dialogManager.CloseGoalsDialog();
		}

		public void HandleOnSelectGoal(int index, ListViewItem item)
		{
			_currentSelectedGoal = TableTmExerciseGoals.DataSource[index];
		}

		public void HandleOnDeSelectGoal(int index, ListViewItem item)
		{
			_currentSelectedGoal = null;
		}

		public void HandleOnSelectGoalFromDialog(int index, ListViewItem item)
		{
            // The item must belong to a ListViewGoals, or the cast throws.
            _currentSourceGoal = ((UI.ListViewGoals)item.Owner).DataSource[index];
		}

		public void HandleOnDeSelectGoalFromDialog(int index, ListViewItem item)
		{
			_currentSourceGoal = null;
		}

		#region External notifications
		public void HandleRemoveSelectedGoal(TMGoal goal)
		{
			if (ObjectUtil.IsNull(goal)) return;

			_dataSources.SelectedGoals.Remove(goal);
		}
		#endregion

		#region Inside operations
		public void HandleDeleteGoal()
		{
			if (ObjectUtil.IsNull(_currentSelectedGoal)) return;
			DeleteGoal(_currentSelectedGoal);
		}

		public void DeleteGoal(TMGoal value)
		{
			_dataSources.SelectedGoals.Remove(value);
		}

		public void SetRepetitions(string points)
		{
			if (_currentSelectedGoal == null) return;

			int count;
			// Non-integer input is ignored; any parsed int, including zero or a negative value, is
			// stored and the table redrawn.
			if (int.TryParse(points, out count))
			{
				_currentSelectedGoal.Repetitions = count;
				TableTmExerciseGoals.UpdateItems();
			}
		}

		#endregion

	}
}
