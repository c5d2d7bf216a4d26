/*
 * Turns passenger-service requests into timestamped, localized history events. The constructor
 * subscribes to the board, unboard and release-all requests. Each handler builds and raises an
 * event only when OnEvent has listeners. Board and unboard events switch to a different entity and
 * localization key for Handicapped passengers, while release-all has a single fixed form. Dispose
 * removes all three handlers.
 */
using System;
using TellaDor.Services;

namespace TellaDor.EventLog
{
	public class PassengersEventFactory : IEventFactory
	{
		private ILocalizationService localization;
		private SMKTimeManager _jaltalorTimeManager;

		public event Action<EventHistoryLog> OnEvent;

		private IPassengersService _passengersService;

		public PassengersEventFactory(ILocalizationService localization, IPassengersService passengersService, SMKTimeManager jaltalorTimeManager)
		{
			this.localization = localization;
			_jaltalorTimeManager = jaltalorTimeManager;
			_passengersService = passengersService;

			Init();
		}

		public void Init()
		{
			_passengersService.OnUnboardPassengersRequest += OnUnboardPassengersRequest;
			_passengersService.OnBoardPassengersRequest += OnBoardPassengersRequest;
			_passengersService.OnReleaseAllPassengersRequests += OnReleaseAllPassengersRequests;
		}

		public void Dispose()
		{
			_passengersService.OnUnboardPassengersRequest -= OnUnboardPassengersRequest;
			_passengersService.OnBoardPassengersRequest -= OnBoardPassengersRequest;
			_passengersService.OnReleaseAllPassengersRequests -= OnReleaseAllPassengersRequests;
		}

		private void OnUnboardPassengersRequest(TellaDor.Services.Passengers.PassengerType passengerType)
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(StopRequestedEvent(passengerType));
		}

		private void OnBoardPassengersRequest(TellaDor.Services.Passengers.PassengerType passengerType)
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(UploadRequestedEvent(passengerType));
		}

		private void OnReleaseAllPassengersRequests()
		{
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(ReleaseAllPassengersRequestsEvent());
		}

		/// <summary>
		/// The time is read when the request is handled, so each event carries the moment of the
		/// request, not of factory creation.
		/// </summary>
		private EventHistoryLog CreateEventHistoryLog(int entity)
		{
			return new EventHistoryLog(entity, _jaltalorTimeManager.GetCurrentTime());
		}

		private EventHistoryLog StopRequestedEvent(TellaDor.Services.Passengers.PassengerType passengerType)
		{
			// Defaults apply to every non-Handicapped type: Handicapped gives entity 244 with
			// Locution_1492, and any other type gives 107 with Locution_0051.
			string locution = "Locution_0051";
			int entity = 107;
			if (passengerType == TellaDor.Services.Passengers.PassengerType.Handicapped)
			{
				locution = "Locution_1492";
				entity = 244;
			}
			EventHistoryLog _event = CreateEventHistoryLog(entity);
			_event.Body = localization.Get(locution);
			return _event;
		}

		private EventHistoryLog UploadRequestedEvent(TellaDor.Services.Passengers.PassengerType passengerType)
		{
			// An unboard request maps to StopRequestedEvent and a board request to this method;
			// Handicapped gives entity 243 with Locution_1493, and any other type gives 106 with
			// Locution_0052.
			string locution = "Locution_0052";
			int entity = 106;
			if (passengerType == TellaDor.Services.Passengers.PassengerType.Handicapped)
			{
				locution = "Locution_1493";
				entity = 243;

			}
			EventHistoryLog _event = CreateEventHistoryLog(entity);
			_event.Body = localization.Get(locution);
			return _event;
		}

		private EventHistoryLog ReleaseAllPassengersRequestsEvent()
		{
			// Release-all carries no passenger type, so entity 138 and Locution_1524 are used
			// every time.
			EventHistoryLog _event = CreateEventHistoryLog(138);
			_event.Body = localization.Get("Locution_1524");
			return _event;
		}
	}
}
