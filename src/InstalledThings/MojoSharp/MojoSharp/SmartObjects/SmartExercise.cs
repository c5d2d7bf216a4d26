/*
 * Smart object that runs its "OnStart" script when the orchestrator reports that loading is
 * complete. OnStart and OnFinish are also exposed as script entry points.
 */
using MojoSharp.SmartObjects.Attributes;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.SmartObjects
{
    public class SmartExercise : SmartObject
    {
        [Inject]
        private IOrchestrator orchestrator;

        [SmartMethod("Method Executed On Trigger Enter")]
        public void OnStart()
        {
            Execute("OnStart");
        }

        [SmartMethod("Method Executed On Trigger Stay")]
        public void OnFinish()
        {
            Execute("OnFinish");
        }

        public override void Start()
        {
            base.Start();
            // The handler is added in Start, after base.Start, and relies on the injected
            // orchestrator already being set at that point.
            orchestrator.OnLoadComplete += OnLoad;
        }

        private void OnLoad()
        {
            OnStart();
        }
    }
}
