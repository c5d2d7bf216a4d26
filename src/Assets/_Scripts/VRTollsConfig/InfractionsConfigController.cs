/*
 * Runs an editor panel where a training exercise's infractions appear as rows made from a prefab.
 * Each row has a title dropdown and buttons to raise or lower its points. Every row change is
 * saved to the injected service's infractions manager and reported through the two events. When a
 * template loads, the code waits until the manager's infractions are ready, clears the rows and
 * rebuilds them from the exercise. Each dropdown offers its own title plus the titles no other row
 * has picked, so every edit rebuilds the options of all rows. The starting points field is kept in
 * range and written back to the service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using Zenject;
using TMPro;

public class InfractionsConfigController : MonoBehaviour {
	[SerializeField]
	GameObject infractionPrefab, infractionsParentPanel, addInfractionObject;
	[SerializeField]
	TMP_InputField startingPointsField;
	[SerializeField]
	int maxInfractions = 99, maxInitialPoints = 99;

	public event Action<GameObject> InfractionEdited;
	public event Action<GameObject> InfractionDeleted;

	TrainingManagerEditorGlobalService tmGlobalService;
	ICoroutineService coroutineService;
	/// <summary>
	/// Maps an infraction id to its display title. GetInfractionKey looks titles back up by value,
	/// so if two ids share a title, the first id found wins.
	/// </summary>
	Dictionary<string, string> infractionDict = new Dictionary<string, string>();

	int startingPoints = 0;
	List<GameObject> infractionList = new List<GameObject>();
	public List<GameObject> InfractionList { get { return infractionList;} }

	[Inject]
	void Construct(ITrainingManagerEditorGlobalService tgc, ICoroutineService coroutineService) {
		tmGlobalService = tgc as TrainingManagerEditorGlobalService;
		tmGlobalService.OnLoadExerciseTemplateSuccess += LoadInfractions;
		tmGlobalService.OnNewExercise += Refresh;

		this.coroutineService = coroutineService;
	}

	void OnEnable() {
		StartCoroutine(ScrollToBottom());
	}

	void OnDestroy() {
		// Removes the handlers added in Construct so the service no longer calls into this
		// destroyed component.
		tmGlobalService.OnLoadExerciseTemplateSuccess -= LoadInfractions;
		tmGlobalService.OnNewExercise -= Refresh;
	}

	/// <summary>
	/// Raises InfractionDeleted for each row before destroying it, then reloads the title catalogue
	/// and resets the starting points to zero.
	/// </summary>
	void Refresh() {
        foreach (GameObject infraction in infractionList) {
			InfractionDeleted?.Invoke(infraction);
			Destroy(infraction);
		}

		infractionList.Clear();
		tmGlobalService.SetTMEvaluationModeInfractions(false);

		RefreshInfractionsDict();

		startingPoints = 0;
		startingPointsField.text = "0";
    }

	void LoadInfractions() {
		coroutineService.StartCoroutine(this, WaitForLoadInfractions());

		StartCoroutine(WaitForLoadInfractions());
	}

	IEnumerator<float> WaitForLoadInfractions() {
		// Checks once per frame. Refresh must not run before the manager has loaded, because it
		// reloads infractionDict from the manager, and AddInfractionPrefab needs each loaded id to
		// be in infractionDict.
		while (!tmGlobalService.TMInfractionsManager.InfractionsLoaded) {
			yield return CoroutineUtils.WaitForTheNextFrame();
		}

		Refresh();

		List<TrainingManager.TMInfraction> startingInfractions = new List<TrainingManager.TMInfraction>(tmGlobalService.Exercise.TrainingManagerExercise.Infractions);
		foreach (TrainingManager.TMInfraction infraction in startingInfractions) {
			AddInfractionPrefab(infraction.Id, Convert.ToInt32(infraction.Points), false);
		}

		int points = tmGlobalService.GetTMTotalLicensePoints();
		startingPoints = points;
		startingPointsField.text = points.ToString();
	}

	#region Button Methods
	public void AddNewInfractionPrefab() {
		AddInfractionPrefab("");
	}

	/// <summary>
	/// Does nothing once maxInfractions rows exist. Rows loaded with isNew false select the
	/// dropdown option whose text matches the id's title. A new row opens its dropdown so the user
	/// can pick a title.
	/// </summary>
	public void AddInfractionPrefab(string id, int points = 1, bool isNew = true) {
		if (infractionList.Count < maxInfractions) {
			GameObject infraction = Instantiate(infractionPrefab, infractionsParentPanel.transform);
			// Puts the row right after the existing rows, ahead of any other children of the
			// panel.
			infraction.transform.SetSiblingIndex(infractionList.Count);

			PopulateDropdown(infraction);
			AddListeners(infraction);
			
			InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
			if (ObjectUtil.IsNotNull(controller)) {
				controller.Points.text = points.ToString();

				if (!isNew) {
					controller.Id = id;

					// Throws KeyNotFoundException if the id is not in the catalogue.
					string infractionString = infractionDict[id];

					List<TMP_Dropdown.OptionData> options = controller.InfractionDropdown.options;
					for (int i = 0; i < options.Count; i++) {
						if (options[i].text == infractionString) {
							controller.InfractionDropdown.value = i;
							break;
						}
					}
				} else controller.InfractionDropdown.Show();
			}

			// This runs before the row is added to infractionList, so OnDropdownValueChanged
			// deletes no earlier id. It only sets the Id from the selected title and saves it. A
			// new row keeps index 0, which is the first title not yet taken.
			OnDropdownValueChanged(infraction);

			infractionList.Add(infraction);
			tmGlobalService.SetTMEvaluationModeInfractions(true);

			//Refresh dropdown options
			RefreshDropdowns();

			if (isActiveAndEnabled) StartCoroutine(ScrollToBottom());

			// The new row is already in the list, so its own title no longer counts as available.
			if (infractionList.Count == maxInfractions || GetAvailableInfractionTitles().Count <= 0)
				addInfractionObject.SetActive(false);
		}
	}

	void AddListeners(GameObject infraction) {
		InfractionConfController controller = infraction.GetComponent<InfractionConfController>();

		if (ObjectUtil.IsNotNull(controller)) {
			controller.InfractionDropdown.onValueChanged.AddListener(delegate {
				OnDropdownValueChanged(infraction);
			});
			controller.DeleteButton.onClick.AddListener(delegate {
				DeleteInfraction(infraction);
			});
			controller.IncreaseButton.onClick.AddListener(delegate {
				OnIncreasePoints(infraction, controller);
			});
			controller.DecreaseButton.onClick.AddListener(delegate {
				OnDecreasePoints(infraction, controller);
			});
		}
	}

	/// <summary>
	/// The points are changed first, so SaveInfraction reads the updated text from the row.
	/// </summary>
	void OnDecreasePoints(GameObject infraction, InfractionConfController controller) {
		controller.DecreasePoints();
		SaveInfraction(controller);
		InfractionEdited?.Invoke(infraction);
	}

	void OnIncreasePoints(GameObject infraction, InfractionConfController controller) {
		controller.IncreasePoints();
		SaveInfraction(controller);
		InfractionEdited?.Invoke(infraction);
	}

	public void DeleteInfraction(GameObject infraction) {
		InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
		// The row is taken out of the list before being destroyed, so the RefreshDropdowns call
		// below no longer reads its dropdown. This frees its title for the other rows.
		if (ObjectUtil.IsNotNull(controller)) tmGlobalService.TMInfractionsManager.DeleteItem(controller.Id);

		infractionList.Remove(infraction);

		InfractionDeleted?.Invoke(infraction);
		Destroy(infraction);

        if (infractionList.Count == 0) tmGlobalService.SetTMEvaluationModeInfractions(false);

		// A deletion always frees a slot and a title, so the add control comes back.
		addInfractionObject.SetActive(true);
		RefreshDropdowns();
	}
	#endregion

	#region Service Methods
	void PopulateDropdown(GameObject infraction) {
		TMP_Dropdown dropdown = infraction.GetComponentInChildren<TMP_Dropdown>();
		
		if (ObjectUtil.IsNotNull(dropdown)) dropdown.AddOptions(GetAvailableInfractionTitles());
	}

	void OnDropdownValueChanged(GameObject infraction) {
		InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
		if (ObjectUtil.IsNotNull(controller)) {
			// For a row that already exists, the old id is removed before the new one is saved.
			// Without this, changing the title would leave the old entry in the manager.
			if (infractionList.Contains(infraction)) tmGlobalService.TMInfractionsManager.DeleteItem(controller.Id);

			string title = controller.InfractionDropdown.options[controller.InfractionDropdown.value].text;
			string alias = GetInfractionKey(title);

			controller.Id = alias;
			SaveInfraction(controller);
		}

		InfractionEdited?.Invoke(infraction);
		RefreshDropdowns();
	}

	void SaveInfraction(InfractionConfController controller) {
		// Empty or non-numeric text makes Convert.ToInt32 throw a FormatException.
		int points = Convert.ToInt32(controller.Points.text);

		tmGlobalService.TMInfractionsManager.AddOrModify(controller.Id, points);
	}

	void RefreshInfractionsDict() {
		infractionDict.Clear();
		infractionDict = tmGlobalService.TMInfractionsManager.GetInfractions();
	}

	string GetInfractionKey(string value) {
		return infractionDict.FirstOrDefault(x => x.Value == value).Key;
	}

	/// <summary>
	/// Each row gets its current title at index 0, followed by the titles no row has picked.
	/// Example: with catalogue A, B, C and rows on A and B, row A shows [A, C] and row B shows [B,
	/// C].
	/// </summary>
	void RefreshDropdowns() {
		List<string> availableTitles = GetAvailableInfractionTitles();

		foreach (GameObject infraction in infractionList) {
			TMP_Dropdown dropdown = infraction.GetComponentInChildren<TMP_Dropdown>();
			if (ObjectUtil.IsNotNull(dropdown)) {
				string selectedOption = dropdown.options[dropdown.value].text;

				//Clear options
				dropdown.ClearOptions();
				dropdown.AddOptions(new List<string> { selectedOption });

				// Keeps the row on its current title, which now sits at index 0.
				dropdown.value = 0;
				dropdown.AddOptions(availableTitles);
				dropdown.RefreshShownValue();
			}
		}
	}

	List<string> GetSelectedInfractionTitles() {
		List<string> selected = new List<string>();

		foreach (GameObject infraction in infractionList) {
			TMP_Dropdown dropdown = infraction.GetComponentInChildren<TMP_Dropdown>();
			if (ObjectUtil.IsNotNull(dropdown)) {
				string selectedOption = dropdown.options[dropdown.value].text;
				selected.Add(selectedOption);
			}
		}

		return selected;
	}

	List<string> GetAvailableInfractionTitles() {
		List<string> allTitles = infractionDict.Values.ToList();
		List<string> selected = GetSelectedInfractionTitles();
		// Except works like a set difference, so duplicate titles also collapse to one entry.
		List<string> available = allTitles.Except(selected).ToList();

		return available;
	}
	#endregion

	/// <summary>
	/// An empty field resets the points to zero and saves that. A value out of range is not saved,
	/// and the field goes back to the last accepted value. For example, typing 150 after 20 puts 20
	/// back in the field.
	/// </summary>
	public void ManageInitialPointsChange(string value) {
		if (value != string.Empty) {
			int newPoints = Convert.ToInt32(value);

			if (CanChangeInitialPoints(newPoints)) {
				startingPoints = newPoints;
				tmGlobalService.SetTMEvaluationStartingPoints(startingPoints);
			} else {
				startingPointsField.text = startingPoints.ToString();
			}
		} else {
			startingPoints = 0;
			startingPointsField.text = startingPoints.ToString();
			tmGlobalService.SetTMEvaluationStartingPoints(startingPoints);
		}
	}

	bool CanChangeInitialPoints(int newPoints) {
		// Accepts 0 through 99 inclusive.
		return (newPoints >= 0 && newPoints < 100);
	}

	IEnumerator ScrollToBottom() {
		// Waits for the end of the frame so the layout includes any newly added rows. Setting
		// verticalNormalizedPosition to 0 then moves the view to the bottom.
		yield return new WaitForEndOfFrame();

		ScrollRect scrollRect = GetComponentInChildren<ScrollRect>();
		if (ObjectUtil.IsNotNull(scrollRect)) scrollRect.verticalNormalizedPosition = 0f;
	}
}
