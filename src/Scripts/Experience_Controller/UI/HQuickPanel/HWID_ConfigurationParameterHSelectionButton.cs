/*
 * A quick-panel selection button that shows one configuration parameter and lets left and right
 * moves cycle through its values. ApplyData takes a ConfigurationParam, resets the index to the
 * first value and shows the localized title and value. Each value shown is published on the event
 * hub and, when the parent implements ICanStoreParameters, stored under the parameter key. A click
 * runs the parameter's ButtonAction, where "0" sends Exit to a simulator FSM created at injection
 * time and then closes the app.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
	public class HWID_ConfigurationParameterHSelectionButton : HSelectionButton
	{

		[Inject]
		protected IContextService _context;

		[Inject]
		private ICoroutineService coroutineService;

		[Inject]
		private ProductFsmFactory playmakerFSMGameObject;
		private PlayMakerFSM simFSM;

		/// <summary>
		/// Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar
		/// </summary>
		[Tooltip( "Nombres/ids de los parametros que debe escuchar este componente para activar el metodo de cambio en los datos a mostrar" )]
		public string[] ListenParametersIDs;

		private ConfigurationParam currentParameter = null;
		private ConfigurationParamValue currentParameterValue = null;
		protected bool _canStoreParams = false;
		protected ICanStoreParameters _storeParams = null;

		private int currentParamIndex = 0;
		private AbstractHComponent _ParentComponent;
		/// <summary>
		/// Assigning the parent decides whether values get stored. A parent without
		/// ICanStoreParameters is logged, and values are then only shown and published.
		/// </summary>
		public override AbstractHComponent ParentComponent{
			get{
				return _ParentComponent;
			}
			set{
				_ParentComponent = value;
				_storeParams = value as ICanStoreParameters;
				_canStoreParams = _storeParams != null;
				if( ! _canStoreParams )
				{
					logger.Log( "HWID_ConfigurationParameterHSelectionButton cannot store parameters. Parent component doesn't implement ICanStoreParameters" );
				}
			}
		}

		/// <summary>
		/// Zenject runs [Inject] methods after field injection, so the factory is available here.
		/// Each button creates its own simulator FSM object.
		/// </summary>
		[Inject]
		protected void Initialize()
		{
			var go = playmakerFSMGameObject.CreateSimulatorFsm();
			simFSM = go.GetComponent<PlayMakerFSM>();
		}


		public override void ApplyData( object data )
		{
			var myData = data as ConfigurationParam;
			if( myData == null ){
				logger.LogError( logTag, "Component HWID_ConfigurationParameterHSelectionButton doesn't support data type [" + data.GetType() + "]" );
				return;
			}
			
			// Resetting the index means a newly applied parameter always shows its first value.
			currentParamIndex = 0;
			SetValues( myData );
		}

		public override void ProcessOnSelect()
		{
			eventHUB.Publish( currentParameter );
			if( _storeParams != null )
			{
				if( _storeParams.GetParameter( currentParameter.key ) != null && 
          currentParameter.Values != null &&
          currentParameter.Values.Length > 0 
        ){
          // If the stored value matches the current one, subscribers get it unchanged. For
          // example, with stored "2" and current "3", they receive the same object with Value
          // temporarily set to "-1".
          if( _storeParams.GetParameter( currentParameter.key ).Equals( currentParameterValue.Value ) )
					{
						eventHUB.Publish( currentParameterValue );
					}else{
						var originalValue = currentParameterValue.Value;
						// The published object is changed in place and then restored, so a
						// subscriber that keeps it sees the original value after this call.
						currentParameterValue.Value = "-1";
						eventHUB.Publish( currentParameterValue );
						currentParameterValue.Value = originalValue;
					}
				}
			}
		}

		public override void ProcessOnClick()
		{
			// A null or empty action does nothing, and "1" or any unknown action is also ignored.
			if(currentParameter.ButtonAction!=null && !currentParameter.ButtonAction.Equals(string.Empty))
			{
				switch(currentParameter.ButtonAction)
				{
				case("0"):
					//close
					var localFsm = this.simFSM;
					if (ObjectUtil.IsNotNull(localFsm))
					{
						localFsm.SendEvent("Exit");
					}
					AppQuit.CloseApp( coroutineService, AppQuit.AppRoot(), currentParameter.Path, currentParameter.Argument );
					break;
				case("1"):
					break;
				}
			}
		}

		protected void SetValues( ConfigurationParam td )
		{
			currentParameter = td;
			eventHUB.Publish( currentParameter );
			ButtonTitle.text = _localization.Get( currentParameter.Title );
			this.gameObject.name = "Param_" + ButtonTitle.text;

			// A parameter with no values shows only its title, and the value label and stored
			// value stay as they were.
			if( currentParameter.Values != null && currentParameter.Values.Length > 0 )
			{
				currentParameterValue = td.Values[ currentParamIndex ];
				SetCurrentParamValue( currentParameterValue );
			}
		}
    
    private void SetCurrentParamValue( ConfigurationParamValue currentTP )
		{
			// A null value from an empty list is ignored.
			if ( currentTP != null )
			{
				SelectionValueLabel.text = "< " + _localization.Get( currentTP.ShowValueAs ) + " >";
				if( _storeParams != null )
				{
					_storeParams.StoreParameter( currentParameter.key, currentTP.Value );
					// currentParameterValue only advances when storing is possible, and
					// ProcessOnSelect compares against it.
					currentParameterValue = currentTP;
				}
				eventHUB.Publish( currentTP );
			}
		}

		public override void OnMove( AxisEventData eventData )
    {
      // Only horizontal moves change the value, and up and down do nothing.
      switch (eventData.moveDir) {
      case MoveDirection.Left:
		LeftArrowClick();
        break;
      case MoveDirection.Right:
		RightArrowClick();
        break;
      case MoveDirection.Up:
        break;
      case MoveDirection.Down:
        break;
      }
    }

		//Seleccionar boton para ver la siguiente configuracion de la pestaña actual
		private ConfigurationParamValue NextTeachingPlan()
		{
      if( currentParameter.Values.Length == 0 ) return null;

      // The index wraps: with 3 values, index 2 moves to 0.
      var index = ( currentParamIndex + 1 ) % currentParameter.Values.Length;

      currentParamIndex = index;

			return currentParameter.Values[ index ];
		}

		//Seleccionar boton para ver la anterior configuracion de la pestaña actual
		private ConfigurationParamValue PreviousTeachingPlan()
		{
      if( currentParameter.Values.Length == 0 ) return null;

      // Adding the length keeps the operand non-negative: with index 0 and length 3, (0 - 1 + 3) %
      // 3 gives 2.
      var index = ( currentParamIndex - 1 + currentParameter.Values.Length ) % currentParameter.Values.Length;

      currentParamIndex = index;

			return currentParameter.Values[ index ];

		}

		public virtual void LeftArrowClick()
		{
			// Arrow input is ignored while the component is disabled or its object is inactive.
			if( this.enabled && HUDTools.GetActive(this.gameObject) )
				SetCurrentParamValue( PreviousTeachingPlan());
		}

		public virtual void RightArrowClick()
		{
			
			if( this.enabled && HUDTools.GetActive(this.gameObject) )
				SetCurrentParamValue( NextTeachingPlan());
		}
		
		/// <summary>
		/// Nothing happens here, and the shown data changes only through ApplyData and the arrows.
		/// </summary>
		public override void RefreshData(object data)
		{
		}
	}
}
