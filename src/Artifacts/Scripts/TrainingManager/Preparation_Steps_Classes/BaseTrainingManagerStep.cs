/*
 * Abstract base for the training-manager preparation steps. Each step gets the scene service
 * injected and builds part of the scene from the exercise configuration in InitializeInScene.
 * Steps use GetCompiledCode to turn a script file into byte code; GetOrder defaults to 0 and
 * ShouldAddStep to true.
 */
using MojoSharp.Compilator;
using MojoSharp.IO;
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public abstract class BaseTrainingManagerStep
{
    #region Properties
    [Inject] protected ITrainingManagerSceneService TmService;
    #endregion Properties

    #region Public
    public abstract void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

    public abstract void Update();

    public abstract void FinalizeInScene();

    /// <summary>
    /// SpawnpointTMStep is the only step shown that overrides this, returning -1.
    /// </summary>
    public virtual int GetOrder()
    {
        return 0;
    }

    public virtual bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration)
    {
        return true;
    }
    #endregion Public

    #region Protected
    /// <summary>
    /// Reads the named file from the exercise folder that the scene service reports and compiles it
    /// with a new Compiler on every call. Nothing is cached, so two objects sharing one script file
    /// compile it twice.
    /// </summary>
    protected ByteCode GetCompiledCode(TMScript script)
    {
        return new Compiler().Compile(FileIO.ReadScript(TmService.GetExerciseFolder(), script.FileName));
    }
    #endregion Protected
}
