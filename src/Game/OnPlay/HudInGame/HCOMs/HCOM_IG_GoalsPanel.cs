/*
 * Shows up to four training goals, each as a localized name with a current-versus-target value,
 * and refreshes those values every frame. ShowComponent must run first: it stores the goal list
 * from the global training service, which Update and UpdateGoalValue then read, with each value
 * looked up through the scene service.
 */
using UnityEngine;
using System.Collections.Generic;
using TrainingManager;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;

namespace TellaDor.HUD
{
    public class HCOM_IG_GoalsPanel : AbstractHComponent
    {
        HDES_IG_GoalsPanel descriptor;

        [Inject] private ITrainingManagerSceneService tmSceneService;
        [Inject] private ITrainingManagerGlobalService tmGlobalService;
        [Inject] private ILocalizationService localizationService;

        List<TMGoal> tmGoals;


        public override void ShowComponent(object screenData)
        {
            // With no objectives the whole panel is deactivated and no goal list is stored, so
            // Update stays idle.
            if (tmGlobalService.GetObjectives().Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            descriptor = gameObject.GetComponent<HDES_IG_GoalsPanel>();
            tmGoals = tmGlobalService.GetObjectives();

            // Slots past the goal count are hidden, and so are all four if the list is null.
            for (int i = 0; i < 4; i++)
            {
                if (tmGoals == null || tmGoals.Count <= i)
                {
                    descriptor.goals[i].SetActive(false);
                }
                else
                {
                    descriptor.goals[i].SetGoalName(localizationService.Get(tmGoals[i].Alias));
                    UpdateGoalValue(i);
                }
            }
        }

        void Update()
        {
            if (tmGoals == null) return;

            for (int i = 0; i < Mathf.Min(tmGoals.Count, 4); i++)
            {
                UpdateGoalValue(i);
            }

        }

        void UpdateGoalValue(int index)
        {
            var objective = tmSceneService.GetObjective(tmGoals[index]);

            descriptor.goals[index].SetGoalValue(objective.CurrentValue, objective.GoalValue);
        }
    }
}
