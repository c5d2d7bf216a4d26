/*
 * Builds the set of active infraction detectors for an exercise scene and reports each detected
 * infraction to local subscribers and to other network peers. InitializeInScene creates the
 * Infractions container through the factory and drops detectors excluded by the vehicle or scenery
 * filters. It then defers registration until the orchestrator signals that loading is complete.
 * Once registered, each detector's OnInfraction event flows into OnInfraction, which builds event
 * data with a looked-up description and a timestamp, sends a network message and then raises
 * OnAnyInfraction. Detector objects are switched off during vehicle spawn and back on afterwards,
 * and OnExerciseEndInScene unhooks and disposes them.
 */
using System;
using System.Collections.Generic;
using VehicleDynamics;
using TellaDor.Configuration;
using System.Linq;
using TellaDor.Services.Network.Messages;
using Zenject;

namespace TellaDor.Services.Infraction{	
	
	public class InfractionService : AbstractService, IInfractionService
	{
		/// <summary>
		/// Registered detectors keyed by infraction id; it stays empty until load completes, so
		/// Count returns 0 before then, and Dictionary.Add throws if two filtered detectors share
		/// an id.
		/// </summary>
		private Dictionary<InfractionId, IInfraction> _infractions = new Dictionary<InfractionId, IInfraction>();
		
		[Inject]
		private IVehicleService vehicleService;
		
		[Inject]
		private IGlobalSceneryService _globalSceneryService;
		
		[Inject]
		private IOrchestrator orchestrator;
		
		[Inject]
		private IConfiguration configuration;
		
		[Inject]
		private IFactory<Infractions> _infractionFactory;
		
		[Inject]
		private INetworkMessageService _netMessage;
		
		[Inject] private SMKTimeManager _smkTime;
		/// <summary>
		/// Container built by the factory; its GameObject's children hold the detector components,
		/// and it tracks the enabled ids and the number of detector types.
		/// </summary>
		private Infractions infractions;
		/// <summary>
		/// Computed once at initialization and consumed by InitInfractionList when loading
		/// completes.
		/// </summary>
		private IEnumerable<IInfraction> _filteredInfractions;
		
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
		
		/// <summary>
		/// Kept private; outside code attaches through SubscribeAnyInfraction and
		/// UnSubscribeAnyInfraction.
		/// </summary>
		private event Action<InfractionEventData> OnAnyInfraction;
		
		
		public InfractionService(ServiceHelper serviceHelper) : base(serviceHelper)
		{
		}
		
		/// <summary>
		/// A second call only raises OnServiceFailed; otherwise the container must be created and
		/// initialized before filtering, because GetFilteredInfractions reads its children.
		/// Readiness is signaled at once, before any detector is registered.
		/// </summary>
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
				infractions = _infractionFactory.Create();
				infractions.Initialize();
				_filteredInfractions = GetFilteredInfractions();
				// Registration waits for the end of scene loading; the handler removes itself, so
				// it runs once.
				orchestrator.OnLoadComplete += StartInfractionService;
				vehicleService.OnStartSpawn += OnStartVehicleSpawned;
				vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;

				NotifyIsReady();
			}
		}

		/// <summary>
		/// Before load completes the registry is empty, so nothing is toggled; afterwards every
		/// registered detector object is deactivated until OnCompletedVehicleSpawned turns it back
		/// on.
		/// </summary>
		private void OnStartVehicleSpawned()
		{			
			foreach (var infraction in _infractions.Values)
			{
				if (infraction is InfractionMonobehaviour)
				{
					(infraction as InfractionMonobehaviour).gameObject.SetActive(false);
				}
			}
		}
		
		
		private void OnCompletedVehicleSpawned()			
		{
			foreach (var infraction in _infractions.Values)
			{
				if (infraction is InfractionMonobehaviour)
				{
					(infraction as InfractionMonobehaviour).gameObject.SetActive(true);
				}
			}			
		}
		
		
		private void StartInfractionService()
		{
			orchestrator.OnLoadComplete -= StartInfractionService;
			InitInfractionList();
		}
		
		/// <summary>
		/// Only the registry is released here; detector objects are deactivated and disposed in
		/// OnExerciseEndInScene.
		/// </summary>
		public void FinalizeInScene()
		{
			_infractions.Clear();
			_infractions = null;
		}
		
		
		/// <summary>
		/// For each detector this subscribes, registers, activates, counts and marks it enabled,
		/// and calls Init last, so the detector is already hooked and active when it starts.
		/// </summary>
		private void InitInfractionList()
		{
			foreach (IInfraction infraction in _filteredInfractions)
			{				
				infraction.OnInfraction += OnInfraction;
				_infractions.Add(infraction.infractionId, infraction);
				(infraction as InfractionMonobehaviour).gameObject.SetActive(true);
				infractions.InfractionsTypeCount++;
				infractions.AddInfractionEnabled(infraction.infractionId);
				infraction.Init();
			}
		}
		
		/// <summary>
		/// Looks at every detector under the container, inactive ones included. If neither filter
		/// lists exclusions, the full array is returned. Otherwise the lists are merged and
		/// matching detectors are disposed: vehicle excludes A, scenery excludes B, children A, B,
		/// C gives [C].
		/// </summary>
		private IEnumerable<IInfraction> GetFilteredInfractions()
		{
			var allInfractions = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
			var vehicleFilter = vehicleService.StaticInfo.InfractionFilter;
			var globalSceneryFilter = _globalSceneryService.SceneryData.InfractionFilter;
			
			if ((ObjectUtil.IsNull(vehicleFilter) || !vehicleFilter.notApplicableInfractions.Any())
			    &&(ObjectUtil.IsNull(globalSceneryFilter) || !globalSceneryFilter.notApplicableInfractions.Any()))
			{
				return allInfractions;
			}
			
			var filteredList = new List<IInfraction>();
			List<InfractionId> notApplicableInfractions = null;
			if (ObjectUtil.IsNotNull(vehicleFilter) && vehicleFilter.notApplicableInfractions.Any())
				notApplicableInfractions = vehicleFilter.notApplicableInfractions;
			if (ObjectUtil.IsNotNull(globalSceneryFilter) && globalSceneryFilter.notApplicableInfractions.Any())
			{
				// Concat followed by ToList builds a new list, so the vehicle filter's own list is
				// not changed.
				if (ObjectUtil.IsNotNull(notApplicableInfractions))
					notApplicableInfractions = notApplicableInfractions.Concat(globalSceneryFilter.notApplicableInfractions).ToList();
				else
					notApplicableInfractions = globalSceneryFilter.notApplicableInfractions;
			} 
			
			foreach (var infraction in allInfractions)
			{
				// An id listed by both filters still matches once, because Any stops at the first
				// hit.
				if(notApplicableInfractions.Any(id => id == infraction.infractionId))
				{
					// Excluded detectors are disposed here and are never subscribed or registered.
					infraction.Dispose();
					continue;
				}
				filteredList.Add(infraction);
			}		
			
			return filteredList;
		}
		
		/// <summary>
		/// Only the Infraction and Praxis categories produce event data; any other category returns
		/// before the network send and the local event. The description is looked up with the id
		/// formatted to three digits, so id 7 becomes "007".
		/// </summary>
		private void OnInfraction(IInfraction obj)
		{
			InfractionEventData eventData = null;
			
			if (obj.Category == Category.Infraction)
			{
				eventData = new InfractionEventData(obj.infractionId, 
					obj.Category, 
					obj.EventCount, 
					configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_INFRACTIONS"))
						.GetDescriptionById(((int)obj.infractionId).ToString("000")),
					_smkTime.GetCurrentTime());
			}
			else if (obj.Category == Category.Praxis)
			{
				eventData = new InfractionEventData(obj.infractionId, 
					obj.Category, 
					obj.EventCount, 
					configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_PRAXIS_ERROR"))
						.GetDescriptionById(((int)obj.infractionId).ToString("000")),
					_smkTime.GetCurrentTime());
			}

			if (ObjectUtil.IsNull(eventData))
				return;

			// One message instance is created lazily and reused for every later infraction.
			if (ObjectUtil.IsNull(_infractionMessage))
				_infractionMessage = new InfractionNetMessage();
			
			_infractionMessage.AddData((int)eventData.Id, (int)eventData.Category, eventData.LocutionKey);
			_netMessage.ServerSendMessageToOthers(NetMessageType.INFRACTION_EVENT, _infractionMessage);
			
			
			// Local subscribers are notified after the message is sent to other peers.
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
		/// Adds up EventCount over registered detectors of the category, so two Praxis detectors
		/// with counts 2 and 3 give 5. No match gives 0.
		/// </summary>
		public int Count(Category category)
		{
			return _infractions.Values.Where(infraction => infraction.Category == category)
				.Sum(infraction => infraction.EventCount);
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
		/// Unhooks the registered detectors, then deactivates and disposes every detector under the
		/// container, including those removed by filtering. The orchestrator handler is not removed
		/// here because it already removed itself.
		/// </summary>
		public void OnExerciseEndInScene()
		{
			foreach (var entry in _infractions)
			{
				IInfraction infraction = entry.Value;
				infraction.OnInfraction -= OnInfraction;
			}

			var allInfractions = infractions.gameObject.GetComponentsInChildren<InfractionMonobehaviour>(true);
			foreach (var infraction in allInfractions)
			{
				infraction.gameObject.SetActive(false);
				infraction.Dispose();
			}
			
			IsServiceReady = false;
			vehicleService.OnStartSpawn -= OnStartVehicleSpawned;
			vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
		}
		
		
		private InfractionNetMessage _infractionMessage;
	}
}
