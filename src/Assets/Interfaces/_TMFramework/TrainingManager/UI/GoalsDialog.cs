/*
 * Unity component that exposes one ListViewGoals field to be set in the inspector.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace TrainingManager.UI
{
    public class GoalsDialog : MonoBehaviour
    {
        public ListViewGoals ListViewGoals;
    }
}
