using MyBox;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UIWidgets;

namespace TrainingManager.UI
{
	public class WizardPage : MonoBehaviour
	{
		/// <summary>
		/// The title. It corresponds with a localization key.
		/// </summary>
		[SerializeField]
		private string title;

		/// <summary>
		/// The on wizard page activation.
		/// </summary>
		[SerializeField]
		public WizardPageActivation OnWizardPageActivation;

		/// <value>The title.</value>
		public string Title
		{
			get
			{
				return title;
			}
		}

		/// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
		public bool Enabled
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				gameObject.SetActive (value);
				if (OnWizardPageActivation != null)
					OnWizardPageActivation.Invoke(value);
			}
		}

		/// <summary>
		/// Validate the error.
		/// </summary>
		/// <param name="errorMessage">Error message.</param>
		/// An out message to show to the user if the validation
		/// fails.
		/// <returns><c>true</c>, if error was validated, <c>false</c> otherwise.</returns>
		/// Returns whether this page can validate the active tab. Whether a tab can be 
		/// validated determines whether the user is ultimately allowed to switch tabs. 
		/// If an out message is returned by the event OnValidationError, it is shown to the user. 
		public virtual bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}
	}

	/// <summary>
	/// Wizard page activation.
	/// </summary>
	[System.Serializable]
	public class WizardPageActivation : UnityEvent<bool> { }
}
