/*
 * Records a replay of the running scene into a binary file under Temp, and compresses it with LZMA
 * when recording stops. Zenject first injects the services and hooks three sources of recorded
 * objects: spawner spawn events, a scene scan once the net plugin initializes, and a coroutine
 * that waits for the remote vehicle. InitializeInScene opens the file and writes the header before
 * any frame data. FixedUpdate then advances a shared frame index and lets every controller record
 * that frame. StopRecord appends the frame count, each controller's data and an end marker, then
 * closes and compresses the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Rewired;
using TellaDor.Exceptions;
using VehicleDynamics;
using UnityEngine;
using TellaDor.Services.Orchestrator.Plugins;
using System.Collections;
using TellaDor.SimulatorModes;
using TellaDor.Services.Registry;
using Object = UnityEngine.Object;

namespace TellaDor.Services.Replay
{
	using Zenject;

	public class RecordService : MonoService, IRecordService
	{
		public GameObject serviceRecorder;

		/// <summary>
		/// Frame counter for the current take. StartRecord resets it to -1 so the first FixedUpdate
		/// records frame 0, and WriteFile stores its final value as the last frame index.
		/// </summary>
		private int recordIndex = -1;
		private bool isRecording;

		/// <summary>
		/// AddController fills this from spawn events, the scene scan and the remote vehicle
		/// coroutine. FinalizeInScene unhooks those sources, then clears the list and sets it to
		/// null.
		/// </summary>
		private List<ReplayRecordController> controllers = new List<ReplayRecordController>();
		private IGameObjectCreationService spawner;
		private DiContainer container;
		private IContextService context;
		private IOrchestrator orchestrator;
		private INetInitializeSecondStepPlugin scenePlugin;
		private IVehicleService vehicleService;
		/// <summary>
		/// OpenReplayFile opens this in InitializeInScene and StopRecord closes it, so StopRecord
		/// needs InitializeInScene to have run first.
		/// </summary>
		private BinaryWriter writer;
		private FileStream replayFileStream;
		private IErrorHandler errorHandler;
		
		/// <summary>
		/// Handle of the latest Co_RegisterPI run, kept so FinalizeInScene can stop it.
		/// </summary>
		private Coroutine PIVehicleCoroutine = null;
		
		private const string logTag = "RecorderService";
		
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
		
		public override string ServiceName
		{
			get { return GetType().ToString(); }
		}
		
		public int CurrentIndex
		{
			get { return recordIndex; }
		}
		
		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			// A duplicate instance reports failure and returns before any file is opened or
			// written.
			if (CheckInstance())
			{
				OnServiceFailed?.Invoke(
					this,
					(int)ServiceFailureLevels.Error,
					(int)ServiceFailures.ServiceInstatiatedMoreThanOnce,
					string.Format("Service {0} has been instanced twice", ServiceName));
				return;
			}
			
			// The file must be open before WriteInitialData, because every write goes through
			// writer.
			OpenReplayFile();
			WriteInitialData(exerciseConfiguration);
			spawner.Create(serviceRecorder);
			
			IsServiceReady = true;
			if (ObjectUtil.IsNotNull(OnServiceReady))
				OnServiceReady(this);
		}
		
		public void OnExerciseEndInScene()
		{
			// Only clears the ready flag; recording goes on until StopRecord or FinalizeInScene.
			IsServiceReady = false;
		}
		
		public void FinalizeInScene()
		{
			// StopRecord also checks isRecording, so the file is written and compressed only once.
			if (isRecording)
				StopRecord();
			if (ObjectUtil.IsNotNull(PIVehicleCoroutine))
				StopCoroutine(PIVehicleCoroutine);
			if (vehicleService != null)
				vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
			spawner.OnReplayGameObjectSpawn -= OnReplayGameObjectSpawn;
			
			controllers.Clear();
			controllers = null;
		}

		/// <summary>
		/// Zenject calls this with the bound services; it stores them and hooks the events that
		/// feed controllers. Recording starts on its own only in simulation mode, where
		/// OnLoadComplete calls StartRecord; in other modes StartRecord has to be called directly.
		/// </summary>
		[Inject]
		private void SubscribeToSpawner(INetInitializeSecondStepPlugin netSecondStep, IGameObjectCreationService spawner, IContextService context,
			IOrchestrator orchestrator, ISimulatorModes simMode, DiContainer container, IErrorHandler errorHandler, IVehicleService vehicleService)
		{
			this.spawner = spawner;
			this.context = context;
			this.container = container;
			this.orchestrator = orchestrator;
			this.errorHandler = errorHandler;
			this.scenePlugin = netSecondStep;
			this.vehicleService = vehicleService;
			
			netSecondStep.OnPluginInitialized += OnNetGosUp;
			
			spawner.OnReplayGameObjectSpawn += OnReplayGameObjectSpawn;

			vehicleService.OnRemoteVehicle += OnRemoteVehicle;
			
			if(simMode.IsSimulationMode())
				orchestrator.OnLoadComplete += OnLoadComplete;
		}

		private void OnRemoteVehicle()
		{
			// Each event starts another polling coroutine; only the latest handle is kept.
			PIVehicleCoroutine = StartCoroutine(Co_RegisterPI());
		}
		IEnumerator<WaitForSeconds> Co_RegisterPI()
		{
			// Polls once a second until the remote vehicle, its graphic object and a
			// VehicleLightsDescriptor below it all exist. It then registers both the graphic
			// vehicle and the lights object with the PI flag set.
			while (ObjectUtil.IsNull(vehicleService.RemoteMotorVehicle)
			       || ObjectUtil.IsNull(vehicleService.RemoteMotorVehicle.GraphicVehicle) 
			       || ObjectUtil.IsNull(vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<VehicleLightsDescriptor>()))
			{
				yield return new WaitForSeconds(1);
			}
			AddController(vehicleService.RemoteMotorVehicle.GraphicVehicle, true);
			AddController(vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<VehicleLightsDescriptor>().gameObject, true);
		}
		private void OnNetGosUp(IOrchestratorPlugin plugin)
		{
			// Unhooked at once so the scene scan runs a single time.
			scenePlugin.OnPluginInitialized -= OnNetGosUp;
			LoadSceneReplayObjects();
		}
		
		private void OnLoadComplete()
		{
			// Unhooked so a later load does not call StartRecord again and reset the frame index
			// mid-take.
			orchestrator.OnLoadComplete -= OnLoadComplete;
			StartRecord();
		}
		
		/// <summary>
		/// Resets the index but keeps the registered controllers and the open file.
		/// </summary>
		public void StartRecord()
		{
			recordIndex = -1;
			isRecording = true;
		}
		
		public void StopRecord()
		{
			if (!isRecording)
				return;
			// The trailer must be written before Flush and Close. BinaryWriter.Close also closes
			// replayFileStream, so nothing more can be written afterwards.
			WriteFile();
			
			isRecording = false;
			
			writer.Flush();
			writer.Close();
			
			SaveReplayFile(BuildFileName());
		}
		
		public void SaveReplayFile(string path)
		{
			string zipPath = BuildFileNameZipped();
			
			if (File.Exists(zipPath))
				File.Delete(zipPath);
			
			// A return value other than 1 counts as failure: the error is logged and the
			// uncompressed file is kept. On success the file at BuildFileName() is deleted,
			// leaving only the .smkrz copy.
			if (lzma.LzmaUtilEncode(path, zipPath) != 1)
			{
				logger.LogError(logTag, "Error creating zip file [" + zipPath + "] from file [" + path + "]");
			}
			else
			{
				File.Delete(BuildFileName());
			}
		}
		
		/// <summary>
		/// Runs once per physics step, so frame indexes count fixed steps. With a fixedDeltaTime of
		/// 0.02 s, frame 50 is one second in.
		/// </summary>
		private void FixedUpdate()
		{
			if (!isRecording)
				return;
			recordIndex++;

			foreach (ReplayRecordController controller in controllers)
				controller.Record(recordIndex);
		}

		private void LoadSceneReplayObjects()
		{
			// Unity's FindObjectsOfType returns only active objects. Matches go through
			// OnReplayGameObjectSpawn, so they get the same check as spawned objects.
			RegistrableIdentity[] replayIdentitys = Object.FindObjectsOfType<RegistrableIdentity>();
			foreach (RegistrableIdentity replayIdentity in replayIdentitys)
			{
				if (replayIdentity.IsRegistredOnType(RegistryType.Replay))
					OnReplayGameObjectSpawn(replayIdentity.gameObject);
			}
		}
		
		private void OnReplayGameObjectSpawn(GameObject go)
		{
			// Objects that fail GameObjectUtils.IsReplayObject are logged and never recorded.
			if (!GameObjectUtils.IsReplayObject(go))
			{
				logger.LogError(logTag,
					string.Format("GameObject [{0}] doesn't contains a ReplayIdentity component. This game object cannot be recorder", gameObject.name));
				return;
			}
			AddController(go, false);
		}
		
		private void AddController(GameObject go, bool PI)
		{
			controllers.Add(new ReplayRecordController(go, container, PI));
		}
		
		private void OpenReplayFile()
		{
			string path = BuildFileName();
			if (File.Exists(path))
				File.Delete(path);
			// FileMode.CreateNew throws if the file exists, which is why the delete above is
			// needed. With ASCII encoding, any non-ASCII character in a written string becomes
			// '?'.
			replayFileStream = new FileStream(path, FileMode.CreateNew);
			writer = new BinaryWriter(replayFileStream, Encoding.ASCII);
		}
		
		private void WriteInitialData(IExerciseConfiguration exercise)
		{
			// This order is the file layout: an Int32 version, the header, the exercise
			// configuration, then fixedDeltaTime as a float.
			WriteVersion();
			WriteHeader();
			WriteExerciseConfiguration(exercise);
			WriteDeltaTime();
		}
		
		private void WriteVersion()
		{
			// The literal 0 is written as a four-byte Int32.
			writer.Write(0);
		}
		
		private void WriteDeltaTime()
		{
			writer.Write(Time.fixedDeltaTime);
		}
		
		private void WriteExerciseConfiguration(IExerciseConfiguration exerciseConfiguration)
		{
			IExerciseTemplate template = exerciseConfiguration.ExerciseTemplate;
			writer.Write(template.Id);
			
			// BinaryWriter.Write(string) throws on null, so missing values are written as empty
			// strings.
			writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Id) ? string.Empty : exerciseConfiguration.Id);
			writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Title) ? string.Empty : exerciseConfiguration.Title);
			writer.Write(string.IsNullOrEmpty(exerciseConfiguration.Description) ? string.Empty : exerciseConfiguration.Description);
			
			
			Dictionary<string, string> exerciseParams = context.OriginalExerciseParameteres;
			// The count is stored as an Int16 and followed by key/value string pairs. More than
			// 32767 parameters would wrap to a negative count.
			writer.Write((short) exerciseParams.Keys.Count);
			foreach (string parameter in exerciseParams.Keys)
			{
				string value = exerciseParams[parameter];
				writer.Write(parameter);
				writer.Write(value);
			}
		}
		
		private void WriteHeader()
		{
			// Written as an Int32. The date and time strings below use local time, and a missing
			// SCENARIO or VEHICLE_TYPE key throws KeyNotFoundException.
			writer.Write(-3);
			writer.Write(DateTime.Now.ToString("dd/MM/yyyy"));
			writer.Write(DateTime.Now.ToString("HH:mm"));
			writer.Write(context.CurrentStudent.Name);
			writer.Write(context.OriginalExerciseParameteres["SCENARIO"]);
			writer.Write(context.OriginalExerciseParameteres["VEHICLE_TYPE"]);
		}
		
		private void WriteFile()
		{
			// Trailer layout: the last frame index as an Int32, one block per controller in
			// registration order, then the EndOfFile string.
			writer.Write(recordIndex);
			foreach (ReplayRecordController controller in controllers)
			{
				controller.ToFile(writer, true);
			}
			writer.Write(ReplayCompatibility.EndOfFile);
		}

		private string BuildFileName()
		{
			return StringUtils.AddExtension(BuildFileNameNoExtension(), "smkr");
		}
		
		private string BuildFileNameZipped()
		{
			return StringUtils.AddExtension(BuildFileNameNoExtension(), "smkrz");
		}
		
		private string BuildFileNameNoExtension()
		{
			// The path is relative and keyed by session ID, so a second take in the same session
			// overwrites the first.
			return "Temp/replay_" + context.GetVariableValue<string>("SessionID");
		}
	}
}
