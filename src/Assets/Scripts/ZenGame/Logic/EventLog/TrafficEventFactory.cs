/*
 * Translates traffic-service notifications into timestamped, localized history events. The
 * constructor calls Init, which attaches one handler per traffic event. Accident and broken-car
 * spawns share the obstacle handler, so both produce the same obstacle event. Each handler raises
 * only when OnEvent has listeners and builds its event through CreateEventHistoryLog, which stamps
 * it with the time manager's current time. Dispose removes the same eight handlers.
 */
using TellaDor.Services;
using System;

namespace TellaDor.EventLog
{
	public class TrafficEventFactory : IEventFactory
	{
		private ILocalizationService localization;
		private ITrafficService trafficService;
		private SMKTimeManager _jaltalorTimeManager;

		public event Action<EventHistoryLog> OnEvent;

		public TrafficEventFactory(ILocalizationService localization, ITrafficService trafficService, SMKTimeManager jaltalorTimeManager)
		{
			this.localization = localization;
			this.trafficService = trafficService;
			_jaltalorTimeManager = jaltalorTimeManager;
			Init();
		}

		public void Init()
		{
			trafficService.OnTrafficCleared += OnTrafficCleared;
			trafficService.OnCrossingEntityCleared += OnCrossingEntityCleared;
			trafficService.OnVehicledSpawned += OnVehicleSpawned;
			trafficService.OnCrossingEntitySpawned += OnCrossingEntityCreated;
			// Two different spawn events share one handler, so the history cannot tell an accident
			// from a broken car.
			trafficService.OnSpawnAccident += OnObstacleCreated;
			trafficService.OnSpawnBrokenCar += OnObstacleCreated;
			trafficService.OnTrafficIntensityChanged += OnTrafficIntensityChanged;
			trafficService.OnVehicleOvertakingSpawned += OnOvertakingCreated;
		}
		

		public void Dispose()
		{
			trafficService.OnTrafficCleared -= OnTrafficCleared;
			trafficService.OnCrossingEntityCleared -= OnCrossingEntityCleared;
			trafficService.OnVehicledSpawned -= OnVehicleSpawned;
			trafficService.OnCrossingEntitySpawned -= OnCrossingEntityCreated;
			trafficService.OnSpawnAccident -= OnObstacleCreated;
			trafficService.OnSpawnBrokenCar -= OnObstacleCreated;
			trafficService.OnTrafficIntensityChanged -= OnTrafficIntensityChanged;
			trafficService.OnVehicleOvertakingSpawned -= OnOvertakingCreated;
		}

		private void OnObstacleCreated()
		{			
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(CreateObstableEvent());
		}

		private void OnTrainSpawned()
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(CreateTrainEvent());
		}

		private void OnCrossingEntityCreated(TCrossingEntityType type)
		{
			if(ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(CrossingEntityEvent(type));
		}

		private void OnTrafficCleared()
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(TrafficClearedEvent());
		}

        private void OnCrossingEntityCleared()
        {
            if (ObjectUtil.IsNotNull(OnEvent))
                OnEvent.Invoke(CrossingEntityClearedEvent());
        }

        private void OnVehicleSpawned(TVehicleType type)
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(VehicleEvent(type));
		}

		private void OnOvertakingCreated()
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(CreateOvertakingEvent());
		}

		private void OnTrafficIntensityChanged(float val)
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(TrafficIntensity(val));
		}

		private EventHistoryLog CreateObstableEvent()
		{
			EventHistoryLog _event = CreateEventHistoryLog(20);
			_event.Body = localization.Get("obstacle_created");
			return _event;
		}

		private EventHistoryLog CreateOvertakingEvent()
		{
			EventHistoryLog _event = CreateEventHistoryLog(258);
			_event.Body = localization.Get("Locution_1553");
			return _event;
		}

		/// <summary>
		/// Every event here goes through this helper, so all share the same timestamp source, read
		/// at the moment the traffic event fires.
		/// </summary>
		private EventHistoryLog CreateEventHistoryLog(int entity)
		{
			return new EventHistoryLog(entity, _jaltalorTimeManager.GetCurrentTime());
		}

		private EventHistoryLog CrossingEntityEvent(TCrossingEntityType type)
		{
			// Tornado gets entity 114 and every other crossing type gets 21; the body appends the
			// enum name, so a tornado reads as the localized "crossing_entity" text followed by "
			// tornado".
			int entity = type == TCrossingEntityType.tornado ? 114 : 21;
			EventHistoryLog _event = CreateEventHistoryLog(entity);
			
			_event.Body = localization.Get("crossing_entity") + " " + type.ToString();
			return _event;
		}

		private EventHistoryLog CreateTrainEvent()
		{
			int entity = 245;
			EventHistoryLog _event = CreateEventHistoryLog(entity);
			_event.Body = localization.Get("Locution_1500");
			return _event;
		}

		private EventHistoryLog TrafficClearedEvent()
		{
			EventHistoryLog _event = CreateEventHistoryLog(24);
			_event.Body = localization.Get("traffic_cleared");
			return _event;
		}

        private EventHistoryLog CrossingEntityClearedEvent()
        {
            EventHistoryLog _event = CreateEventHistoryLog(116);
            _event.Body = localization.Get("Locution_0861");
            return _event;
        }

        private EventHistoryLog VehicleEvent(TVehicleType type)
		{
			EventHistoryLog _event = CreateEventHistoryLog(113);
			// The vehicle type is not localized; its enum name is appended after the localized
			// "Vehicle" text.
			_event.Body = localization.Get("Vehicle") + " " + type.ToString();
			return _event;
		}

		private EventHistoryLog TrafficIntensity(float val)
		{
			EventHistoryLog _event = CreateEventHistoryLog(8);
			// Only exact matches change the key: 0.33f gives few, 0.66f medium and 1f many, while
			// any other value, such as 0f or 0.5f, keeps none.
			string intensityLocKey = "menu_traffic_intensity_none";


			if (val == 0.33f)
			{
				intensityLocKey = "menu_traffic_intensity_few";
			}
			else if (val == 0.66f) 
			{
				intensityLocKey = "menu_traffic_intensity_medium";
			}
			else if (val == 1f) 
			{
				intensityLocKey = "menu_traffic_intensity_many";
			}

			// The localized label and the localized level are joined with a single space.
			_event.Body = localization.Get("menu_traffic_intensity") + " " + localization.Get(intensityLocKey);
			return _event;
		}
	}
}
