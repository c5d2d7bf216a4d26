/*
 * Registers the training-manager editor's services, menus, input handling, route factories and
 * camera signals with the Zenject container. It does so only when the simulator is in
 * training-manager mode; in any other mode this installer adds nothing.
 */
using RouteCreator;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

public class TrainingManagerSceneInstaller : SMKMonoInstaller
{
	[SerializeField]
	private GameObject _trainingManagerServicePrefab;

	[SerializeField]
	private GameObject _trainingManagerInputToEntitiesPrefab;

	[SerializeField]
	private GameObject _createOnScenePanel;

	[SerializeField]
	private RouteCreator.RouteCreatorManager userVehicleRoutePrefab;

	[SerializeField]
	private RouteCreator.RouteCreatorManager trafficRoutePrefab;

	public override void InstallBindings()
	{
		if (!SimMode.IsTrainingManagerMode())
		{
			return;
		}
		Container.Bind<TellaDor.Services.ITrainingManagerEditorSceneService>().To<TrainingManagerEditorSceneService>().FromPrefab(_trainingManagerServicePrefab)
			.AsSingle();
		Container.Bind<TellaDor.Services.ISceneService>().To<TrainingManagerEditorSceneService>().FromPrefab(_trainingManagerServicePrefab)
			.AsSingle();
		// FromPrefabResource loads the named prefab from a Resources folder rather than from a
		// serialized field.
		Container.Bind<TMRuntimeMenu>().To<TMRuntimeMenu>().FromPrefabResource("TMRuntimeMenu")
			.AsSingle();
		Container.Bind<TMRuntimeDialog>().To<TMRuntimeDialog>().FromPrefabResource("TMRuntimeDialog")
			.AsSingle();
		// Binding the IInitializable contract to the same instance lets Zenject call its
		// Initialize after the container is built.
		Container.Bind(typeof(TMInputToEntitiesManager), typeof(IInitializable)).FromPrefab(_trainingManagerInputToEntitiesPrefab)
			.AsSingle();
		Container.Bind<AddItemController>().FromPrefab(_createOnScenePanel).AsSingle();
		InstallRoute();
		Container.BindSignal<CameraOrthoModeSignal>();
		Container.BindSignal<Camera2DModeSignal>();
		Container.BindSignal<Camera3DModeSignal>();
		Container.BindSignal<CameraSliderZoom>();
		Container.BindSignal<CameraEnableMovement>();
	}

	private void InstallRoute()
	{
		// The two factories share one factory type and are told apart only by identifier, so
		// consumers must inject with the matching Id; each one instantiates its own prefab.
		Container.BindFactory<RouteCreator.RouteCreatorManager, TellaDor.Services.TrainingManager.RouteCreatorManager.Factory>().WithId("userVehicle").FromPrefab(userVehicleRoutePrefab);
		Container.BindFactory<RouteCreator.RouteCreatorManager, TellaDor.Services.TrainingManager.RouteCreatorManager.Factory>().WithId("traffic").FromPrefab(trafficRoutePrefab);
	}
}
