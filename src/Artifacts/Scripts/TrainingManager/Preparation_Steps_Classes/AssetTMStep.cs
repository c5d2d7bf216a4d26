/*
 * Runs once, in InitializeInScene, and places every asset listed in the exercise configuration
 * into the scene. For each asset it looks up a game object in the TrainingManager registry by the
 * asset's GUID and creates an object from it through the creation service. It then names and
 * positions that object and runs creator templates on it and on its material descriptor children.
 * Finally it compiles each of the asset's scripts onto the object's SmartObject, adds that
 * SmartObject to the scene service and runs creator templates on the root once more. Update and
 * FinalizeInScene do nothing.
 */
using MojoSharp.Compilator;
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TellaDor.Graphics;
using TrainingManager;
using UnityEngine;
using Zenject;

public class AssetTMStep : BaseTrainingManagerStep
{
    #region Properties
    [Inject] private IGameObjectCreationService goCreationService;
    [Inject] private IRegistryService registryService;
    #endregion Properties

    #region Public methods
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        CreateAssets(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
    #endregion Public methods

    #region Private methods
    private void CreateAssets(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (TMAsset asset in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Assets)
        {
            // The created object is used directly below, so the registry entry for this GUID has
            // to yield an object that the creation service can build.
            GameObject obj = goCreationService.Create(registryService.GetGameObjectByGUID(asset.Guid, TellaDor.Services.Registry.RegistryType.TrainingManager));

            obj.name = asset.Name;
            obj.transform.position = asset.Position;
            obj.transform.eulerAngles = asset.Angle;
            InstantiateDescriptors(obj);

            // The object needs a SmartObject component; each script is read from the exercise
            // folder, compiled by GetCompiledCode and added under its MethodName.
            SmartObject so = obj.GetComponent<SmartObject>();
            foreach (TrainingManager.TMScript script in asset.Scripts)
            {
                so.AddMethod(script.MethodName, GetCompiledCode(script));
            }
            TmService.AddSmartObject(so);

            // This runs after the scripts are attached and the SmartObject is registered, so it
            // sees the object in that state.
            CreatorTemplates.Instantiate(obj, TellaDor.SimulatorModes.Mode.Simulation);
        }
    }

    /// <summary>
    /// Runs creator templates on the root first, then on the game object of each
    /// MaterialDescriptor. GetComponentsInChildren also returns components on the root itself, so a
    /// descriptor on the root causes the root's object to be processed again.
    /// </summary>
    private void InstantiateDescriptors(GameObject go)
    {
        CreatorTemplates.Instantiate(go, TellaDor.SimulatorModes.Mode.Simulation);

        var materialDescriptors = go.GetComponentsInChildren<MaterialDescriptor>();
        foreach (var descriptors in materialDescriptors)
        {
            CreatorTemplates.Instantiate(descriptors.gameObject, TellaDor.SimulatorModes.Mode.Simulation);
        }
    }
    #endregion Private methods
}
