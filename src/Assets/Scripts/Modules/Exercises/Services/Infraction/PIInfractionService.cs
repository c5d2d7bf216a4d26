/*
 * Receiving-side infraction service: it detects nothing itself and turns incoming infraction
 * network messages into InfractionEventData for local subscribers. The message handler is
 * registered only when the product model enables infraction notifications. FinalizeInScene
 * unregisters it with the stored id.
 */
using System;
using VehicleDynamics;
using TellaDor.Configuration;
using TellaDor.Services.Network.Messages;
using Zenject;

namespace TellaDor.Services.Infraction
{	
	public class PIInfractionService : AbstractService, IInfractionService
	{
		[Inject]
		private IConfiguration _configuration;

		[Inject]
		private INetworkMessageService _netService;

		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
        
		private event Action<InfractionEventData> OnAnyInfraction;
        
		private bool _infractionOn;
		private NetworkMessageID _networkMessageId;

		public PIInfractionService(ServiceHelper serviceHelper) : base(serviceHelper)
		{
		}
		
		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			if (CheckInstance())
			{
				if (OnServiceFailed != null)
				{
					OnServiceFailed(this, ServiceErrorCode.SERVICE_ALREADY_INITIALIZED, 1,
						String.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
				}
			}
			else
			{
				// The flag is read once and also gates unregistration, so the stored message id is
				// used only after a registration.
				_infractionOn = _configuration.ProductModel.ProductInfractionsNotification;
				if (_infractionOn)
					_networkMessageId = _netService.RegisterClientMessageHandler<InfractionNetMessage>(NetMessageType.INFRACTION_EVENT, OnNotifyInfraction);
				NotifyIsReady();
			}
		}

		public void FinalizeInScene()
		{
		    if (_infractionOn)
		        _netService.UnRegisterClientMessageHandler(_networkMessageId);
		}
		
		
		/// <summary>
		/// The message carries no event count or time, so both are set to -1. Subscribers get the
		/// id, category and description text as they were sent.
		/// </summary>
		private void OnNotifyInfraction(BaseNetMessage message)
		{
			var infractionMsg = message as InfractionNetMessage;
			InfractionEventData eventData = new InfractionEventData(
				(InfractionId)infractionMsg.Data.infractionId, 
				(Category)infractionMsg.Data.categoryId, 
				-1, 
				infractionMsg.Data.locution,
				-1f);
			
			if(ObjectUtil.IsNotNull(OnAnyInfraction))
			{
				OnAnyInfraction(eventData);
			}
		}
		
		
		private void NotifyIsReady()
		{
			IsServiceReady = true;
			if(ObjectUtil.IsNotNull(OnServiceReady))
				OnServiceReady(this);
		}

		#region IInfractionService

		/// <summary>
		/// Counts are not kept on this side, so every category gives -1.
		/// </summary>
		public int Count(Category category)
		{
			return -1;
		}

		public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
		{
			OnAnyInfraction += callback;
		}

		public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
		{
			OnAnyInfraction -= callback;
		}
		#endregion

		/// <summary>
		/// The message handler stays registered until FinalizeInScene.
		/// </summary>
		public void OnExerciseEndInScene()
		{
			IsServiceReady = false;
		}
	}
}
