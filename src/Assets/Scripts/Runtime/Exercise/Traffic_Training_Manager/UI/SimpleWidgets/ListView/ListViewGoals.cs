/*
 * List view of goals that sorts its items by alias with ordinal, case-sensitive comparison.
 */
using System;
using UIWidgets;
using TrainingManager.UI;
using UnityEngine.UI;
using TellaDor.Configuration;
using TellaDor.Services;
using UniRx;
using UnityEngine;


namespace TrainingManager.UI
{
	public class ListViewGoals : ListViewCustom<ListViewGoalComponent, TMGoal>
	{
		bool isListViewCustomSampleInited = false;

		readonly Comparison<TMGoal> _itemsComparison = (x, y) => string.Compare(x.Alias, y.Alias, StringComparison.Ordinal);
		

		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init()
		{
			// The flag makes Init run its setup, including the sort comparison, only once.
			if (isListViewCustomSampleInited)
			{
				return;
			}

			isListViewCustomSampleInited = true;

			base.Init();

			DataSource.Comparison = _itemsComparison;

		}

	}
}
