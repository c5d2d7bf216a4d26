/*
 * Creates and restores the training-manager editor objects (spawn points, triggers and assets) in
 * the scene. CreateItem places a new object from a prefab, registers a record with the matching
 * manager on tmGlobalService to get an id, and names the object prefab name plus "_" plus that id.
 * Restore rebuilds every saved item of the current exercise with the same naming and manager
 * registration. Both paths create objects through InstantiateTMObject, and both give assets an
 * options panel, a click handler and descriptor templates.
 */
using TellaDor.Graphics;
using TellaDor.Services.Registry;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public partial class ItemCreatorManager : MonoBehaviour
    {
        [SerializeField] private SpawnPointController spawnPointPrefab;
        [SerializeField] private TriggerController    triggerPrefab;
        [SerializeField] private AssetController      assetsPanelPrefab;

        [Inject] IGameObjectCreationService     gameObjectCreationService;
        [Inject] ITrainingManagerEditorGlobalService   tmGlobalService;
        [Inject] private DiContainer            container;

        [Inject]
        IRegistryService                        registryService;


        /// <summary>
        /// Holds the prefab only while a restore loop runs; each restore method sets it before or
        /// inside its loop and resets it to null afterwards.
        /// </summary>
        private GameObject _prefabToCreate;

        /// <summary>
        /// The created object must have an ItemController in its children, or InitItem throws. For
        /// Asset, the prefab must also have a RegistrableIdentity in its children. A type other
        /// than the three handled leaves id at 0 and registers nowhere, so a prefab "Crate" gives
        /// an object named "Crate_0".
        /// </summary>
        public GameObject CreateItem(GameObject prefab, TMItemType type, Vector3 ground, Quaternion q)
        {
            GameObject go = InstantiateTMObject(prefab, ground, q);
            var id = 0;
            RegistrableIdentity regId = null;
            switch (type)
            {
                case TMItemType.SpawnPoint:
                    // The record stores the position, the identity's Euler angles (0,0,0) and unit
                    // scale, whatever rotation q gave the scene object.
                    id = tmGlobalService.TMSpawnPointsManager.AddOrModify(prefab.name, ground,
                        Quaternion.identity.eulerAngles, Vector3.one, true);
                    go.tag = NameTemplates.EditorAssetTag;
                    tmGlobalService.TMSpawnPointsManager.AddObject(go);
                    break;
                case TMItemType.Trigger:
                    // Triggers are recorded with a fixed scale of 15 on each axis.
                    id = tmGlobalService.TMTriggersManager.AddOrModify(prefab.name, ground,
                        Quaternion.identity.eulerAngles, new Vector3(15, 15, 15));
                    go.tag = NameTemplates.EditorAssetTag;
                    tmGlobalService.TMTriggersManager.AddObject(go);
                    break;
                case TMItemType.Asset:
                    regId = prefab.GetComponentInChildren<RegistrableIdentity>();
                    id = tmGlobalService.TMAssetsManager.AddOrModify(prefab.name, regId.GUID, ground,
                        Quaternion.identity.eulerAngles, Vector3.one);
                    // The panel takes the same id as its asset, so id 7 gives both the "_7"
                    // suffix.
                    AddOptionsPanel(assetsPanelPrefab.gameObject, id, go.transform);
                    tmGlobalService.TMAssetsManager.AddObject(go);
                    go.AddComponent<ShowOptionsPanelOnClick>();
                    InstantiateDescriptors(go);
                    break;
            }

            go.name = prefab.name + "_" + id;
            go.GetComponentInChildren<ItemController>().InitItem();
            return go;
        }

        /// <summary>
        /// Applies the Simulation-mode creator templates to the root first, then to the object of
        /// each active MaterialDescriptor found by the default GetComponentsInChildren call. That
        /// search includes the root, so a root with a MaterialDescriptor is processed twice.
        /// </summary>
        private void InstantiateDescriptors(GameObject go)
        {
            CreatorTemplates.Instantiate(go, Mode.Simulation);
            var materialDescriptors = go.GetComponentsInChildren<MaterialDescriptor>();
            foreach (var materialDescriptor in materialDescriptors)
            {
                CreatorTemplates.Instantiate(materialDescriptor.gameObject, Mode.Simulation);
            }
        }

        private void AddOptionsPanel(GameObject panelTemplate,int id,Transform parent)
        {
            // The panel is created through the Zenject container, so its injected members are
            // filled.
            GameObject optionPanel = container.InstantiatePrefab(panelTemplate);
            // SetParent keeps the world position by default, so localPosition is set next to place
            // the panel at OptionsPanelOffset relative to the asset.
            optionPanel.transform.SetParent(parent);
            optionPanel.transform.localPosition = OptionsPanelOffset;
            optionPanel.tag = NameTemplates.EditorAssetTag;
            optionPanel.name = panelTemplate.name + "_" + id;
        }

        /// <summary>
        /// CreateItem and all three restore methods create objects here; position and rotation are
        /// applied after creation.
        /// </summary>
        private GameObject InstantiateTMObject(GameObject prefab, Vector3 pos, Quaternion q)
        {
            var go = gameObjectCreationService.Create(prefab);
            go.transform.SetPositionAndRotation(pos, q);
            return go;
        }
        

        /// <summary>
        /// Reads the saved lists from tmGlobalService.Exercise.TrainingManagerExercise, so that
        /// exercise must be loaded first. Items are rebuilt in the order spawn points, triggers,
        /// assets.
        /// </summary>
        public void Restore()
        {
            RestoreSpawnPoints();
            RestoreTriggers();
            RestoreAssets();
        }

        private void RestoreSpawnPoints()
        {
            var spawnPoints = tmGlobalService.Exercise.TrainingManagerExercise.SpawnPoints;
            _prefabToCreate = spawnPointPrefab.gameObject;
            for (int i = 0; i < spawnPoints.Count; i++)
            {
                var go = InstantiateTMObject(_prefabToCreate, spawnPoints[i].Position,
                    Quaternion.Euler(spawnPoints[i].Angle));
                // Uses the saved Id, so restored names follow the same prefab name plus "_" plus
                // id pattern as CreateItem.
                go.name = _prefabToCreate.name + "_" + spawnPoints[i].Id;
                go.tag = NameTemplates.EditorAssetTag;
                var goController = go.GetComponent<SpawnPointController>();
                // An object without a SpawnPointController on its root stays in the scene, named
                // and tagged, but is neither restored nor registered with the manager.
                if (ObjectUtil.IsNotNull(goController))
                {
                    goController.Restore(spawnPoints[i]);
                    tmGlobalService.TMSpawnPointsManager.AddObject(go);
                }
            }

            _prefabToCreate = null;
        }

        private void RestoreTriggers()
        {
            var triggers = tmGlobalService.Exercise.TrainingManagerExercise.Triggers;
            _prefabToCreate = triggerPrefab.gameObject;
            for (int i = 0; i < triggers.Count; i++)
            {
                var go = InstantiateTMObject(_prefabToCreate, triggers[i].Position, Quaternion.Euler(triggers[i].Angle));
                go.name = _prefabToCreate.name + "_" + triggers[i].Id;
                go.tag = NameTemplates.EditorAssetTag;
                var goController = go.GetComponent<TriggerController>();
                // As with spawn points, an object lacking a root TriggerController stays in the
                // scene unregistered.
                if (ObjectUtil.IsNotNull(goController))
                {
                    goController.Restore(triggers[i]);
                    tmGlobalService.TMTriggersManager.AddObject(go);
                }
            }

            _prefabToCreate = null;
        }

        private void RestoreAssets()
        {
            var assets = tmGlobalService.Exercise.TrainingManagerExercise.Assets;
            for (int i = 0; i < assets.Count; i++)
            {
                // Each asset's prefab comes from the TrainingManager registry by its saved GUID,
                // so items in one loop can use different prefabs.
                _prefabToCreate = registryService.GetGameObjectByGUID(
                     assets[i].Guid, TellaDor.Services.Registry.RegistryType.TrainingManager);
                var go = InstantiateTMObject(_prefabToCreate, assets[i].Position, Quaternion.Euler(assets[i].Angle));
                go.name = _prefabToCreate.name + "_" + assets[i].Id;
                go.tag = NameTemplates.EditorAssetTag;
                // The panel is added before the controller check, so it exists even when no
                // AssetController is found.
                AddOptionsPanel(assetsPanelPrefab.gameObject, assets[i].Id, go.transform);
                // Unlike spawn points and triggers, the controller is looked up in children, not
                // only on the root.
                var goController = go.GetComponentInChildren<AssetController>();
                if (ObjectUtil.IsNotNull(goController))
                {
                    goController.Restore(assets[i]);
                    tmGlobalService.TMAssetsManager.AddObject(go);
                    go.AddComponent<ShowOptionsPanelOnClick>();
                    InstantiateDescriptors(go);
                }
            }

            _prefabToCreate = null;
        }

        /// <summary>
        /// None gives null, and any value outside the handled cases throws
        /// ArgumentOutOfRangeException. The Asset case returns the assets panel prefab.
        /// </summary>
        public GameObject GetPrefab(TMItemType type)
        {
            switch(type)
            {
                case TMItemType.SpawnPoint:
                    return spawnPointPrefab.gameObject;
                case TMItemType.Asset:
                    return assetsPanelPrefab.gameObject;
                case TMItemType.Trigger:
                    return triggerPrefab.gameObject;
                case TMItemType.None:
                    return null;
                default:
                    throw new System.ArgumentOutOfRangeException("type", type, null);
            }
        }
    }
}
