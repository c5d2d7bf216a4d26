namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// Reports ready at once but holds no telemetry: no id is contained, TryGetValue fails with -1
	/// and GetValue returns 0.
	/// </summary>
	public class DummyTelemetryService : ITelemetryService
{
		public string ServiceName => "FakeTelemetryService";

		public bool IsServiceReady { get; private set; }

		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			// Set before raising the event so handlers already see the service as ready.
			IsServiceReady = true;
			if (ObjectUtil.IsNotNull(OnServiceReady))
				OnServiceReady.Invoke(this);
		}

		public float GetValue(TelemetryId id)
		{
			return 0;
		}

		public void FinalizeInScene()
		{
			
		}

		public void Dispose()
		{
			
		}

		public void OnExerciseEndInScene()
		{
		}

		public bool TryGetValue(TelemetryId id, out float value)
		{
			value = -1;
			return false;
		}

		public bool ContainsId(TelemetryId id)
		{
			return false;
		}

		public bool ExistsTelemetryInfo()
		{
			return true;
		}
	}
}
