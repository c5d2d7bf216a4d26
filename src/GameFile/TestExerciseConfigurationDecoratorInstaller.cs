/*
 * Declares an exercise template field and a configuration field; its InstallBindings adds no
 * bindings to the container.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using Zenject;
using UnityEngine;

public class TestExerciseConfigurationDecoratorInstaller : MonoInstaller
{
    private IExerciseConfiguration exerciseConf;
    [SerializeField]
    private ExerciseTemplate template;

    public override void InstallBindings()
    {
    }
}
