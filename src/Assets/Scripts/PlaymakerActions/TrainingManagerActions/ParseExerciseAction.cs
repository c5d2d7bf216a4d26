/*
 * Loads a fixed exercise template from the injected configuration when its state is entered,
 * stores a new exercise configuration built from it in the context service, copies its parameters
 * into the context, then raises SuccessEvent.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System.IO;
using UnityEngine;
using Zenject;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Training Manager")]
    [Tooltip("Load TM Exercise")]
    public class ParseExerciseAction : FsmStateAction
    {
        /// <summary>
        /// Zenject fills both fields; OnEnter uses them without null checks, so injection must
        /// happen before the state is entered.
        /// </summary>
        [Inject]
        IContextService _contextService;
        [Inject]
        IConfiguration _configuration;

        public FsmEvent SuccessEvent;
        public FsmObject ScreenData;
        public override void OnEnter()
        {
            var files = Directory.Exists("TrainingManager") ? Directory.GetFiles("TrainingManager", "*.tm") : new string[0];

            var file = files.Length > 0 ? files[0] : null;

            var template = _configuration.ExerciseTemplatesDB["TM_TestExercise"];
            _contextService.CurrentExerciseConfiguration = new ExerciseConfiguration(template);
            var parameters = template.Parameters;
            foreach (var param in parameters)
            {
                _contextService.OriginalExerciseParameteres.Add(param.key, param.value);
            }

            Fsm.Event(SuccessEvent);
        }
    }
}
