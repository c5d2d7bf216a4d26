/*
 * Unity component that exposes one ListViewInfractionsPraxis field, named ListViewInfractions, to
 * be set in the inspector.
 */
using TellaDor.Services;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class InfractionsDialog : MonoBehaviour
    {
        public ListViewInfractionsPraxis ListViewInfractions;

    }
}
