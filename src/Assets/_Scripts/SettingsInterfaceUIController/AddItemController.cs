/*
 * Panel for placing a spawn point or a trigger in the scene. On injection it casts the service
 * interfaces to their concrete editor types and binds its canvas to the editor camera. Each create
 * method builds a CreateItemCommand at this panel's own position, runs it through the scene
 * service, then hides the panel tree and re-enables input maps.
 */
using Helpers;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;

public class AddItemController : PanelController {
	TrainingManagerEditorCameraService _tmCameraService;
	TrainingManagerEditorSceneService _tmService;
	TrainingManagerEditorGlobalService _tmGlobalService;

	[Inject]
	void Construct(ITrainingManagerEditorGlobalService tmGlobalService, ITrainingManagerEditorSceneService tmService, 
					IAWSCameraService tmCameraService) {
		// The injected services must be these concrete types, because `as` yields null otherwise
		// and the GetCamera call below would fail.
		_tmCameraService = tmCameraService as TrainingManagerEditorCameraService;
		_tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
		_tmService = tmService as TrainingManagerEditorSceneService;

		SetCanvasCamera(_tmCameraService.GetCamera());
	}

	public void CreateSpawnPoint() {
		// The item is placed at this panel's transform position, so where the menu sits becomes
		// the placement point.
		CreateItemCommand command = new CreateItemCommand(_tmService.SpawnPointPrefab, TMItemType.SpawnPoint, transform.position, _tmService);
		_tmService.Execute(command);

		// The panel tree is hidden before input maps are re-enabled, which hands control back to
		// the scene.
		EnablePanelRecursively(false);
		SetInputMapsEnabled(true);
	}

	public void CreateTrigger() {
		CreateItemCommand command = new CreateItemCommand(_tmService.TriggerPrefab, TMItemType.Trigger, transform.position, _tmService);
		_tmService.Execute(command);

		EnablePanelRecursively(false);
		SetInputMapsEnabled(true);
	}
}
