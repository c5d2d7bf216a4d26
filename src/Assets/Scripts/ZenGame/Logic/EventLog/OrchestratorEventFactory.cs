/*
 * Emits one timestamped event, entity 999 with the body "Initial Event", whenever the orchestrator
 * reports load complete. The constructor subscribes through Init, and Dispose removes that
 * handler.
 */
using System;
using TellaDor.Services;

namespace TellaDor.EventLog
{
	public class OrchestratorEventFactory : IEventFactory
	{
		private ILocalizationService localization;
		private IOrchestrator orchestrator;

		public event Action<EventHistoryLog> OnEvent;
		private SMKTimeManager _jaltalorTimeManager;

		private string INITIAL_EVENT_BODY = "Initial Event";

		public OrchestratorEventFactory(ILocalizationService localization, IOrchestrator orchestrator, SMKTimeManager jaltalorTimeManager)
		{
			this.localization = localization;
			this.orchestrator = orchestrator;
			_jaltalorTimeManager = jaltalorTimeManager;
			Init();
		}

		public void Init()
		{
			orchestrator.OnLoadComplete += OnLoadComplete;
		}

		public void Dispose()
		{
			orchestrator.OnLoadComplete -= OnLoadComplete;
		}

		void OnLoadComplete()
		{
			// With no subscribers, no event is built; the timestamp is taken at load completion,
			// not at construction.
			if (ObjectUtil.IsNotNull(OnEvent))
				OnEvent.Invoke(CreateInitialEvent());
		}

		private EventHistoryLog CreateInitialEvent()
		{
			EventHistoryLog _event = new EventHistoryLog(999, _jaltalorTimeManager.GetCurrentTime());
			_event.Body = INITIAL_EVENT_BODY;
			return _event;
		}
	}
}
