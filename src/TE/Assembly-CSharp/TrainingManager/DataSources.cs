/*
 * Builds the lists that the Training Manager UI binds to: infraction values read from a
 * results-parameter database, the goal lists, and per-exercise media file lists found under
 * streaming assets. Initialize, or InitializeDebug, must run before Infractions is read.
 * InitializeDebug reads the XML file directly and does no localization. When localization is not
 * yet ready, Initialize defers its work to the service's ready event. Values from the two
 * parameter groups are merged into one list and ordered by numeric ID.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UIWidgets;
using UnityEngine;

namespace TrainingManager
{
	public class DataSources
	{
		/// <summary>
		/// Holds values from both the RESULTS_INFRACTIONS and RESULTS_PRAXIS_ERROR groups, and is
		/// replaced by a new list on each initialization.
		/// </summary>
		public ObservableList<ResultsParamValue> Infractions;

		//To subscribe UI 
		public ObservableList<TMGoal> Goals;

		/// <summary>
		/// Assigned from outside by TMGoalsComponentController, which rebuilds it from the loaded
		/// exercise's goals.
		/// </summary>
		public ObservableList<TMGoal> SelectedGoals;

        readonly System.Comparison<ResultsParamValue> _funcResultParamValueComparer = ResultParamValueFuncComparer;
		readonly System.Comparison<TMGoal> _funcGoalComparer = GoalFuncComparer;

		public void InitializeDebug()
		{
			var db = ResultDB.LoadConfigFile(Application.dataPath + "/configuration/data/ResultsParameters.xml");
			var inftractions = db.GetParamByID("RESULTS_INFRACTIONS");
			var praxis = db.GetParamByID("RESULTS_PRAXIS_ERROR");

            Infractions = new ObservableList<ResultsParamValue>(true);

            Infractions.AddRange(inftractions.Values);
			Infractions.AddRange(praxis.Values);

			Infractions.Sort(_funcResultParamValueComparer);
        }

		public void Initialize(IConfiguration configuration, ILocalizationService localization)
		{
			// If the service is already ready, both lists are built now; otherwise they stay null
			// until OnServiceReady fires.
			if (localization.IsServiceReady)
			{
				InitInfractions(configuration, localization);
				InitGoals(localization);
			}
			else
				localization.OnServiceReady += service =>
				{
					InitInfractions(configuration, localization);
					InitGoals(localization);
				};
		}

		void InitInfractions(IConfiguration configuration, ILocalizationService localization)
		{
			ResultDB db = configuration.ResultsParametersDB;
			var inftractions = db.GetParamByID("RESULTS_INFRACTIONS");
			var praxis = db.GetParamByID("RESULTS_PRAXIS_ERROR");

			Infractions = new ObservableList<ResultsParamValue>(true);

			// Adds localized clones rather than the database's own value objects.
			Infractions.AddRange(LocalizeValues(Infractions, inftractions, localization));
			Infractions.AddRange(LocalizeValues(Infractions, praxis, localization));


			Infractions.Sort(_funcResultParamValueComparer);
		}

		void InitGoals(ILocalizationService localization)
		{
			Goals = new ObservableList<TMGoal>(false);
		}


		public ObservableList<string> GetVideosForExercise(string exerciseId) {
			var result = GetListFromPath(exerciseId, "videos", "*.ogv");
			
			return result;

		}

		public ObservableList<string> GetImagesForExercise(string exerciseId) {
			var result = GetListFromPath(exerciseId, "images", "*.png");
			
			return result;

		}


		/// <summary>
		/// Looks in "{streamingAssetsPath}/TrainingManager/{exerciseId}/{folder}"; for exerciseId
		/// "ex1" and folder "videos" that is ".../TrainingManager/ex1/videos", matched against
		/// "*.ogv". A missing folder yields an empty list instead of an exception.
		/// </summary>
		private static ObservableList<string> GetListFromPath (string exerciseId, string searchInExerciseLocalFolder, string fileMask)
		{
			ObservableList<string> result;
			string exercisePath = string.Format("{0}/{1}/{2}/{3}",
					Application.streamingAssetsPath, "TrainingManager", exerciseId,
					searchInExerciseLocalFolder);
			if (System.IO.Directory.Exists(exercisePath))
			{
				var files = System.IO.Directory.GetFiles(exercisePath, fileMask);
				result = new ObservableList<string>(files, true);
			}
			else
			{
				result = new ObservableList<string>();
			}

			return result;
		}


		static ResultsParamValue[] LocalizeValues(ObservableList<ResultsParamValue> l, ResultsParam rp, ILocalizationService localization)
		{
			ResultsParamValue[] result = new ResultsParamValue[rp.Values.Length];

			for (var i = 0; i < rp.Values.Length; i++)
			{
				result[i] = rp.Values[i].CloneLocalized(localization);
			}

			return result;
		}

		/// <summary>
		/// Orders by the integer value of ID, so "9" sorts before "10", where a string comparison
		/// would put "10" first; every ID must parse as an int or int.Parse throws while sorting.
		/// </summary>
		static int ResultParamValueFuncComparer(ResultsParamValue x, ResultsParamValue y)
		{
			var xInt = int.Parse(x.ID);
			var yInt = int.Parse(y.ID);

			return xInt > yInt
				? 1
				: xInt < yInt
					? -1
					: 0;
		}

		/// <summary>
		/// Compares aliases ordinally and ignores case, so "stop" and "Stop" compare equal.
		/// </summary>
		static int GoalFuncComparer(TMGoal x, TMGoal y)
		{
			return string.Compare(x.Alias, y.Alias, System.StringComparison.OrdinalIgnoreCase);
		}
	}
}
