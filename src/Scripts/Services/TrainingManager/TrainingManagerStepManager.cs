/*
 * Builds the list of training steps for one exercise and drives them. Init finds every subclass of
 * BaseTrainingManagerStep by reflection, creates one instance of each, and keeps those whose
 * ShouldAddStep accepts the configuration. It sorts them by GetOrder and keys them by their
 * concrete type. Dependencies are injected into all steps before any InitializeInScene runs. The
 * component is enabled only after that, so Update can forward per-frame ticks.
 */
using MojoSharp.Utils;
using RouteCreator;
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    public class TrainingManagerStepManager : MonoBehaviour, ITrainingManagerStepManager
    {


        [Inject]
        DiContainer container;

        [SerializeField]
        RouteCreatorManager routeCreatorManager;

        private Dictionary<Type, BaseTrainingManagerStep> steps;

        public void Awake()
        {
            // Update reads the steps dictionary, which is null until Init fills it, so the
            // component stays disabled until then.
            enabled = false;
        }

        public void Init(IExerciseConfiguration exerciseConfiguration)
        {
            // Activator.CreateInstance needs a public parameterless constructor on each subtype.
            // ToDictionary throws if two steps share a type.
            steps = MojoSharp.Utils.ReflectionUtils.GetSubTypesOfType(typeof(BaseTrainingManagerStep))
                .Select(type => Activator.CreateInstance(type) as BaseTrainingManagerStep)
                .Where(step => step.ShouldAddStep(exerciseConfiguration))
                .OrderBy(step => step.GetOrder())
                .ToDictionary(obj => obj.GetType(), obj => obj);

            foreach (var step in steps.Values)
            {
                container.Inject(step);
            }

            //Hacemos esto en diferentes pasos para asegurarnos que todos estan inicializados antes de que se ejecute nada de los intialize in scene.
            foreach (var step in steps.Values)
            {
                step.InitializeInScene(exerciseConfiguration);
            }

            enabled = true;
        }

        public void Update()
        {
            foreach (var step in steps.Values)
            {
                step.Update();
            }
        }

        public void Finalize()
        {
            foreach (var step in steps.Values)
            {
                step.FinalizeInScene();
            }
        }

        public T GetStep<T>() where T : BaseTrainingManagerStep
        {
            BaseTrainingManagerStep step;
            if (steps.TryGetValue(typeof(T), out step))
            {
                // Lookup is by exact type, so asking for a base type does not find a stored
                // subclass. Call this only after Init has created the dictionary.
                return (T)step;
            }
            return null;
        }
    }
}
