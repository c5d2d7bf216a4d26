/*
 * Runs telemetry for one scene. On initialization it registers with the global telemetry service,
 * loads the file and output channel lists through TelemetryConfig, starts a coroutine that pushes
 * output values every deltaTime seconds, and opens a file under Temp. When the orchestrator
 * reports that loading is complete, it writes a header line, then one ';'-separated line per
 * interval to that file, and starts network sending. FinalizeInScene clears _canWrite, which ends
 * both loops at their next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sirenix.OdinInspector;
using SystemInterface;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Telemetry
{
	public class TelemetryService : MonoService, ITelemetryService
	{
		[Inject] private IContextService context;
		[Inject] private IDataBusService busService;
		[Inject] private INetworkService netService;
		[Inject] private IOrchestrator orchestrator;
		[Inject] private IOutputService outputService;
		[Inject] private VehicleDynamics.IVehicleService vehicleService;
		[Inject] private ICoroutineService coroutineService;
		[Inject] private INetworkMessageService netMesssageService;
		[Inject] private IGlobalTelemetryService _globalTelemetryService;
		[Inject] private IRecordService recordService;

		/// <summary>
		/// Seconds between output pushes and between file lines. Each coroutine reads it once to
		/// build its wait, so a later change only alters the Timestamp increments.
		/// </summary>
		public float deltaTime = 1;

		private IEnumerable<TelemetryData> telemetryData;
		private IEnumerable<TelemetryData> babelTelemetryData;
		private NetTelemetryManager netTelemetry;
		private StreamWriter writer;
		private bool _canWrite;
		private TelemetryToBabel telemetryToBabelData;
		private bool hasTelemetryFile = false;



		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			if (CheckInstance())
			{
				OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorLevel.Warning,
					string.Format("Service {0} has been instanced twice", ServiceName));
			}
			else
			{
				_globalTelemetryService.SubscribeTelemetryService(this);
				LoadData();
				// _canWrite must be true and the channel lists loaded before the coroutine starts,
				// because its loop condition and first pass run at once.
				_canWrite = true;
				StartCoroutine(TelemetryToBabel());
				OpenReplayFile();
				netTelemetry = new NetTelemetryManager();
				// File writing starts only when the orchestrator signals load complete, and the
				// writer opened above must exist by then.
				orchestrator.OnLoadComplete += StartTelemetry;
				IsServiceReady = true;
				if (ObjectUtil.IsNotNull(OnServiceReady))
					OnServiceReady.Invoke(this);
			}
		}

		private void OpenReplayFile()
		{
			if (!Directory.Exists("Temp")) Directory.CreateDirectory("Temp");
			string filePath = BuildFileName();
			writer = new StreamWriter(filePath);
			writer.AutoFlush = true;
		}

		private void StartTelemetry()
		{
			// Unsubscribing first makes this run once per initialization.
			orchestrator.OnLoadComplete -= StartTelemetry;
			StartCoroutine(WriteInfo(telemetryData));
			netTelemetry.InitSendMode(netService, netMesssageService, coroutineService, telemetryData);
		}

		public void FinalizeInScene()
		{
			_globalTelemetryService.UnsubscribeTelemetryService();
            _canWrite = false;
			if (ObjectUtil.IsNotNull(netTelemetry))
				netTelemetry.Close();
			telemetryData = null;
			IsServiceReady = false;
		}

		public void OnExerciseEndInScene()
		{
		}
		
		public float GetValue(TelemetryId id)
		{
			return TelemetryConfig.GetDataForId(id).ToValueFloat();
		}

		public bool TryGetValue(TelemetryId id, out float value)
		{
			value = TelemetryConfig.GetDataForId(id).ToValueFloat();
			// -1 is taken as the no-value result, so a real reading of -1 also reports false.
			return value != -1;
		}

		public bool ContainsId(TelemetryId id)
		{
			// Valid only between LoadData and FinalizeInScene, which sets telemetryData to null.
			return telemetryData.Contains(TelemetryConfig.GetDataForId(id));
		}
		
		private void LoadData()
		{
			telemetryToBabelData = vehicleService.StaticInfo.TelemetryToBabel;
			if (ObjectUtil.IsNull(telemetryToBabelData))
			{
				logger.LogError("TelemetryService", "Default Babel Telemetry File not found.");
				if (ObjectUtil.IsNotNull(OnServiceFailed))
					OnServiceFailed.Invoke(this, ErrorCodes.GROUP_TELEMETRY, ErrorLevel.Fatal, "Default Babel Telemetry File not found.");
			}
			// This runs even when the asset is missing, after the fatal failure has been raised.
			TelemetryConfig.GetConfig(busService, vehicleService.StaticInfo.TelemetryFilter, telemetryToBabelData, out telemetryData, out babelTelemetryData);
		}

		private IEnumerator WriteInfo(IEnumerable<TelemetryData> dataToWrite)
		{
			float elapsedTime = 0;

			WaitForSeconds wait = new WaitForSeconds(deltaTime);
			using (writer)
			{
				// The header is written first, and the first data line follows one frame later.
				// The loop stamps lines with elapsedTime 0, deltaTime, 2·deltaTime and so on,
				// which is a nominal count rather than measured time.
				writer.WriteLine(BuildHeaderLine(dataToWrite));
				yield return null;
				while (_canWrite)
				{
					writer.WriteLine(BuildTelemetryLine(telemetryData, elapsedTime));
					elapsedTime += deltaTime;
					yield return wait;
				}
			}

			writer.Close();
		}

		private IEnumerator TelemetryToBabel()
		{
			WaitForSeconds wait = new WaitForSeconds(deltaTime);
			
			while (_canWrite)
			{
				TelemetryLineForBabel(babelTelemetryData);
				yield return wait;
			}
		}

		/// <summary>
		/// Builds, for example, "Timestamp;Speed;HandBrake;Replay" for two channels. Data lines
		/// must follow the same order and end with the replay index.
		/// </summary>
		private string BuildHeaderLine(IEnumerable<TelemetryData> data)
		{
			string headers = "Timestamp";
			foreach (var telemetry in data)
			{
				headers += ";" + telemetry.ToHeaderString();
			}
			headers += ";Replay";
			return headers;
		}

		private void TelemetryLineForBabel(IEnumerable<TelemetryData> data)
		{
			
			foreach (var telemetry in data)
			{
				outputService.WriteValue(telemetry.ToBabelSignal(), telemetry.ToValueFloat());
			}
		}

		/// <summary>
		/// With those two channels at elapsedTime 3, a line reads, for example, "3;12,5;1;42",
		/// where 42 is recordService.CurrentIndex.
		/// </summary>
		private string BuildTelemetryLine(IEnumerable<TelemetryData> data, float elapsedTime)
		{
			System.Text.StringBuilder telemetryLine = new System.Text.StringBuilder();
			telemetryLine.Append(elapsedTime.ToString());
			foreach (var telemetry in data)
			{
				telemetryLine.Append(";");
				telemetryLine.Append(telemetry.ToValueString());
				
			}

			telemetryLine.Append(";");
			telemetryLine.Append(recordService.CurrentIndex);

			return telemetryLine.ToString();
		}

		private string BuildFileName()
		{
			// A relative path, resolved against the process working directory, with the smkt
			// extension added by AddExtension. A reused SessionID overwrites the earlier file,
			// because StreamWriter truncates it.
			return  "Temp/telemetry_" + context.GetVariableValue<string>("SessionID").AddExtension("smkt");
		}
		
		public bool ExistsTelemetryInfo()
		{
			return true;
		}
	}
}
