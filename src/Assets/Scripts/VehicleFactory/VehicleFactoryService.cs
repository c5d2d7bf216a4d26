/*
 * Builds the vehicle factories for an exercise. InitializeInScene reads the parsed configuration
 * and the database's pieces collection. From these it creates one user-vehicle factory, one
 * motor-vehicle factory and one trailer factory for each parsed trailer. It then sets up each
 * factory with the shared creation service and the OnFactoryLoaded callback. Each factory reports
 * back through that callback, and OnServiceReady is raised once every factory is ready.
 * FinalizeInScene disposes and drops the factories, while OnExerciseEndInScene only clears the
 * ready flag.
 */
using System.Collections.Generic;
using VehicleDatabase;
using VehicleDynamics;
using TellaDor;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
	public class VehicleFactoryService : AbstractService, IVehicleFactoryService
	{
		IGameObjectCreationService gameObjectCreationService;
		DiContainer container;
		ISimulatorModes simMode;
		IVehicleConfigurationParserService parser;
		IVehicleDatabaseService vehicleDb;
		VehiclePiecesCollection piecesCollection;
		public UserVehicleHelper UserVehicleStaticInfo { get; private set; }

		public UserVehicleFactory UserVehicleFactory { get; private set; }
		public MotorVehicleFactory MotorVehicleFactory { get; private set; }
		public List<TrailerFactory> TrailerFactories { get; private set; }

		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public VehicleFactoryService(ServiceHelper serviceHelper,
			IGameObjectCreationService gameObjectCreationService,
													 DiContainer container,
													 ISimulatorModes simMode,
													 IVehicleConfigurationParserService parser,
													 IVehicleDatabaseService vehicleDb) : base(serviceHelper)
		{
			this.gameObjectCreationService = gameObjectCreationService;
			this.container = container;
			this.simMode = simMode;
			this.parser = parser;
			this.vehicleDb = vehicleDb;
		}

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			// A second initialization while an instance exists reports failure with codes 19 and 1
			// and builds nothing.
			if (CheckInstance())
			{
				OnServiceFailed?.Invoke(this, 19, 1,
					string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
				return;
			}
			piecesCollection = vehicleDb.PiecesCollection;

			// Order matters: SolveMotorVehicle and SolveTrailers read UserVehicleStaticInfo, which
			// SolverUserVehicle assigns.
			SolverUserVehicle();
			SolveMotorVehicle();
			SolveTrailers();

			// Setup starts only after all factories exist, because OnFactoryLoaded checks every
			// factory and needs none of them to be null.
			UserVehicleFactory.Setup(gameObjectCreationService, OnFactoryLoaded);
			MotorVehicleFactory.Setup(gameObjectCreationService, OnFactoryLoaded);
			TrailerFactories.ForEach(factory => factory.Setup(gameObjectCreationService, OnFactoryLoaded));
		}

		/// <summary>
		/// Expects InitializeInScene to have run; otherwise the factory properties are null when
		/// disposed.
		/// </summary>
		public void FinalizeInScene()
		{
			UserVehicleFactory.Dispose();
			MotorVehicleFactory.Dispose();
			TrailerFactories.ForEach(factory => factory.Dispose());

			UserVehicleFactory = null;
			MotorVehicleFactory = null;
			TrailerFactories.Clear();
			TrailerFactories = null;
		}

		void SolverUserVehicle()
		{
			UserVehicleStaticInfo = parser.UserVehicle;
			var userVehicleCollection = piecesCollection.GetUserVehiclePieceCollection(UserVehicleStaticInfo.Id);
			UserVehicleFactory = new UserVehicleFactory(userVehicleCollection, container);
			// The PI flag follows the simulator mode: true only in instructor mode.
			UserVehicleFactory.IsPIVehicle = simMode.IsInstructorMode();
		}

		void SolveMotorVehicle()
		{
			var idinst = parser.MotorVehicleParsedSettings.id;
			var motorVehiclePieces = piecesCollection.GetMotorVehiclePieceCollection(idinst);
			SerializedSettings serializedSettings = UserVehicleStaticInfo.MotorVehicle.SerializedSettings;
			MotorVehicleFactory = new MotorVehicleFactory(motorVehiclePieces, parser.MotorVehicleParsedSettings, serializedSettings, container);
			MotorVehicleFactory.IsPIVehicle = simMode.IsInstructorMode();
		}

		void SolveTrailers()
		{
			// Capacity is preset to the parsed trailer count; with zero trailers the list stays
			// empty.
			TrailerFactories = new List<TrailerFactory>(parser.TrailerCount);
			for (int index = 0; index < parser.TrailerCount; index++)
			{
				var settings = parser.TrailersCreationSettings[index];
				var idinst = settings.id;
				var trailerPieces = piecesCollection.GetTrailerPieceCollection(idinst);
				// Trailer index pairs parsed settings with the same index in the user vehicle's
				// Trailers, so both must hold at least TrailerCount entries.
				var serializedSettings = UserVehicleStaticInfo.Trailers[index].SerializedSettings;
				var factory = new TrailerFactory(trailerPieces, settings, serializedSettings, container);
				TrailerFactories.Add(factory);
			}
		}

		void OnFactoryLoaded()
		{
			// Runs once per factory load, and readiness is signalled only on the call where the
			// last factory is ready; for example, with two trailers there are four callbacks.
			if (CheckIfServiceIsReady())
				NotifyServiceReady();
		}

		bool CheckIfServiceIsReady()
		{
			return UserVehicleFactory.IsReady() &&
						 MotorVehicleFactory.IsReady() &&
						 AllTrailerFactoriesReady();
		}

		bool AllTrailerFactoriesReady()
		{
			// The count check ensures every expected trailer factory exists; with zero trailers,
			// TrueForAll on the empty list returns true.
			return parser.TrailerCount == TrailerFactories.Count &&
						 TrailerFactories.TrueForAll(factory => factory.IsReady());
		}

		void NotifyServiceReady()
		{
			IsServiceReady = true;
			OnServiceReady?.Invoke(this);
		}

		public void OnExerciseEndInScene()
		{
			// Factories stay in place here; only FinalizeInScene disposes them.
			IsServiceReady = false;
		}
	}
}
