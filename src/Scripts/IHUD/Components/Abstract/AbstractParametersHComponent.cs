using System.Collections.Generic;
using Sirenix.OdinInspector;
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	/// Extension from hcomponent
	/// Contains specific methods to handle parameters
	/// </summary>
	public abstract class AbstractParametersHComponent : AbstractHComponent, ICanStoreParameters
	{
		const string LOG_TAG = "AbstractParametersHComponent";

		[Inject]
		protected IConfiguration injectedConfiguration = null;
		protected Dictionary<string, string> _modifiedParameters = new Dictionary<string, string> ();

		[Inject]
		protected IContextService _context;
		protected IExerciseConfiguration exerciseConfiguration;

		/// <summary>
		/// Reference to the configurtion DB
		/// </summary>
		protected ConfigurationParamDB _configDB;

		/// <summary>
		/// Reference to the results DB
		/// </summary>
		protected ResultDB _resultDB;

		/**
		 * Reference to the grid used to show menu options.
		 * */
		public VerticalLayoutGroup MenuGrid { get; protected set; }

		public Dictionary<string, string> ModifiedParameters { get {return _modifiedParameters; } }

		public void StoreParameter (string paramID, string paramValue)
		{
			this._modifiedParameters [paramID] = paramValue;
		}

		public string GetParameter (string paramID)
		{
			if (_modifiedParameters.ContainsKey (paramID))
				return _modifiedParameters [paramID];
			else
				return null;
		}

		/// <summary>
		/// Call to this method MUST be. It applies the changes to the context.
		/// </summary>
		public void SaveParameters ()
		{
			exerciseConfiguration = _context.CurrentExerciseConfiguration;
			_context.ValidateParameters (_modifiedParameters);
			logger.Log (LOG_TAG, "Stored parameters in context");
		}

		protected void RefreshGridPosition ()
		{
			if (ObjectUtil.IsNotNull (MenuGrid)) {
				MenuGrid.CalculateLayoutInputVertical ();
			}
		}
	}
}
