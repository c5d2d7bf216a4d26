/*
 * Table view that binds goal data to TableRowExerciseGoalComponent rows, adding no behaviour of
 * its own.
 */
using MyBox;
using UIWidgets;
using TrainingManager.UI;
using UnityEngine.UI;
using TellaDor.Configuration;
using TellaDor.Services;
using UniRx;
using UnityEngine;


namespace TrainingManager.UI
{
	public class TableExerciseGoals : ListViewCustom<TableRowExerciseGoalComponent, TMGoal>
	{
	}
}
