/*
 * Manages up to maxGoals goal rows in the exercise editor, each an instantiated prefab tied to an
 * alias from a fixed pool of goal_1 through goal_N. GetVariable hands out aliases, and they return
 * to the pool on deletion or Refresh. SaveGoal writes row edits to the global service as a
 * locution plus a repetition count, and GoalEdited or GoalDeleted announces them. Loading a
 * template clears the rows and rebuilds them from the exercise's goals, while a new exercise only
 * clears them. The add-goal button is hidden at the limit or while any row has an empty title.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using Zenject;

public class GoalsConfigController : MonoBehaviour {
	public List<GameObject> GoalList { get { return goalList; } }

	[SerializeField]
	GameObject goalPrefab, goalsParentPanel, addGoalObject;
	[SerializeField]
	int maxGoals = 4;

	public event Action<GameObject> GoalEdited;
	public event Action<GameObject> GoalDeleted;

	TrainingManagerEditorGlobalService tmGlobalService;

	List<GameObject> goalList = new List<GameObject>();
	Dictionary<string, bool> availableVariables = new Dictionary<string, bool>();

	[Inject]
	void Construct(ITrainingManagerEditorGlobalService tgc) {
		tmGlobalService = tgc as TrainingManagerEditorGlobalService;
		// These handlers are removed in OnDestroy, so the service keeps no handler pointing at a
		// destroyed object.
		tmGlobalService.OnLoadExerciseTemplateSuccess += LoadGoals;
		tmGlobalService.OnNewExercise += Refresh;

		InitVariableList();
	}

	void OnDestroy() {
		tmGlobalService.OnLoadExerciseTemplateSuccess -= LoadGoals;
		tmGlobalService.OnNewExercise -= Refresh;
	}

	void Refresh() {
		foreach (GameObject goal in goalList) {
			// Listeners hear of each removed row before it is destroyed.
			GoalDeleted?.Invoke(goal);
			Destroy(goal);
		}

		goalList.Clear();
		tmGlobalService.SetTMEvaluationModeObjectives(false);

		// Keys are copied first so the dictionary is not being enumerated while its values are
		// written.
		foreach (string key in availableVariables.Keys.ToList()) {
			availableVariables[key] = true;
		}

		addGoalObject.SetActive(true);
	}

	void LoadGoals() {
		Refresh();

		List<TrainingManager.TMGoal> goals = tmGlobalService.Exercise.TrainingManagerExercise.Goals;
		foreach (var goal in goals) {
			string locTitle = tmGlobalService.GetLocution(goal.Alias).Text;

			// Each loaded alias is marked taken so GetVariable will not hand it out again; an
			// alias outside the goal_N pool is added as a new key.
			AddGoalPrefab(goal.Alias, locTitle, goal.Repetitions);
			availableVariables[goal.Alias] = false;
		}
	}

	void InitVariableList() {
		// With the default maxGoals of 4 the pool is goal_1 to goal_4, all free.
		for (int i = 1; i <= maxGoals; i++) {
			availableVariables.Add("goal_" + i, true);
		}
	}

	public void AddNewGoalPrefab() {
		// A new row starts with an empty title and one repetition, so the add button stays hidden
		// until that title is filled.
		AddGoalPrefab(GetVariable(), "", 1);
	}

	public void AddGoalPrefab(string alias, string title, int repetitions) {
		// Calls beyond maxGoals are ignored.
		if (goalList.Count < maxGoals) {
			GameObject goal = Instantiate(goalPrefab, goalsParentPanel.transform);
			// Placing the row at the current count puts it right after the existing rows, ahead of
			// any later children of the panel.
			goal.transform.SetSiblingIndex(goalList.Count);

			GoalConfController controller = goal.GetComponent<GoalConfController>();
			if (ObjectUtil.IsNotNull(controller)) {
				controller.Title.text = title;
				controller.InternVariable.text = alias;
				controller.Repetitions.text = repetitions.ToString();
			}
			
			InitGoal(goal);

			goalList.Add(goal);
			// Any row switches the exercise to objective evaluation; the last deletion or a
			// Refresh switches it off.
			tmGlobalService.SetTMEvaluationModeObjectives(true);

			CheckAddGoalButton();
		}
	}

	void InitGoal(GameObject goal) {
		GoalConfController controller = goal.GetComponent<GoalConfController>();

		if (ObjectUtil.IsNotNull(controller)) {
			controller.Title.onEndEdit.AddListener(delegate {
				OnEndEditing(goal);
			});
			controller.DeleteButton.onClick.AddListener(delegate {
				DeleteGoalPrefab(goal);
			});
			controller.IncreaseButton.onClick.AddListener(delegate {
				OnIncreaseRepetitions(goal, controller);
			});
			controller.DecreaseButton.onClick.AddListener(delegate {
				OnDecreaseRepetitions(goal, controller);
			});
		}
	}

	public void DeleteGoalPrefab(GameObject goal) {
		GoalConfController controller = goal.GetComponent<GoalConfController>();

		// Only rows with a non-empty title are removed; for an empty title nothing happens.
		if (ObjectUtil.IsNotNull(controller) && controller.Title.text != string.Empty) {
			string variable = controller.InternVariable.text;
			availableVariables[variable] = true;
			tmGlobalService.DeleteLocution(variable);
			tmGlobalService.TMGoalsManager.DeleteItem(variable);

			GoalDeleted?.Invoke(goal);

			// Destroy is deferred to the end of the frame, so removing the row from the list
			// afterwards still works on the live object.
			Destroy(goal);
			goalList.Remove(goal);

			if (goalList.Count == 0) {
				addGoalObject.SetActive(true);
				tmGlobalService.SetTMEvaluationModeObjectives(false);
			} else CheckAddGoalButton();
		}
	}

	public void SaveGoals() {
		foreach (GameObject goal in goalList) {
			SaveGoal(goal);
		}
	}

	void SaveGoal(GameObject goal) {
		GoalConfController controller = goal.GetComponent<GoalConfController>();

		if (ObjectUtil.IsNotNull(controller)) {
			string @var = controller.InternVariable.text;
			string locTitle = controller.Title.text;
			// The repetitions text must parse as an integer, because Convert.ToInt32 throws
			// FormatException on other text.
			int repetitions = Convert.ToInt32(controller.Repetitions.text);

			// The alias doubles as the locution key, so the title is stored under goal_N.
			tmGlobalService.AddOrModifyExerciseLocution(var, locTitle, true);
			tmGlobalService.TMGoalsManager.AddOrModify(var, repetitions);
		} else Debug.LogError("Could not get goal controller");
	}

	void OnEndEditing(GameObject goal) {
		SaveGoal(goal);
		CheckAddGoalButton();
		GoalEdited?.Invoke(goal);
	}

	void OnIncreaseRepetitions(GameObject goal, GoalConfController goalController) {
		goalController.IncreaseRepetitions();

		// On an untitled row, repetition changes update only the counter and are saved once the
		// title is edited.
		if (goalController.Title.text != string.Empty) {
			SaveGoal(goal);
			GoalEdited?.Invoke(goal);
		}
	}

	void OnDecreaseRepetitions(GameObject goal, GoalConfController goalController) {
		goalController.DecreaseRepetitions();

		if (goalController.Title.text != string.Empty) {
			SaveGoal(goal);
			GoalEdited?.Invoke(goal);
		}
	}

	void CheckAddGoalButton() {
		// With 2 of 4 rows, the button shows unless one of those rows has an empty title; at 4
		// rows it is hidden.
		if (goalList.Count < maxGoals) {
			addGoalObject.SetActive(true);

			foreach (GameObject goal in goalList) {
				GoalConfController controller = goal.GetComponent<GoalConfController>();

				if (ObjectUtil.IsNotNull(controller) && controller.Title.text == string.Empty) {
					addGoalObject.SetActive(false);
					break;
				}
			}
		} else addGoalObject.SetActive(false);
	}

	private string GetVariable() {
		// Takes the first free alias in dictionary order and marks it taken. At least one alias
		// must be free, because with none the default pair's null key makes the indexer throw.
		var pair = availableVariables.FirstOrDefault(x => x.Value == true);
		availableVariables[pair.Key] = false;
		return pair.Key;
	}
}
