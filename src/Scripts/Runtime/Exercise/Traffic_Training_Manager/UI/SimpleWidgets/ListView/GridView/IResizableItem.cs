using MoreMountains.Tools;
using System;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// The project's IResizableItem: the public surface of TableRowExerciseGoalComponent, which implements it.
namespace TrainingManager.UI
{
    public interface IResizableItem
    {
        TMGoal Value { get; set; }
        void SetData(TMGoal item);
        GameObject[] ObjectsToResize { get; }
        void CellClicked(string cellName);
    }
}
