/*
 * Creates logic camera objects from a prefab, each in its own child DI container so per-camera
 * bindings stay isolated. The setting, if given, and a CamParams instance under id "CamParams" are
 * bound before instantiation so prefab components can receive them. CamParams takes its two flags
 * from the product model and the exercise template.
 */
using UnityEngine;
using Zenject;
using System.Linq;
using TellaDor.Configuration;

namespace TellaDor.Services {
	public class LogicCameraFactory : IFactory<LogicCameraSetting, CamParams, ILogicCamera>
    {
		private readonly DiContainer container;
		private readonly GameObject logicCameraTemplate;

        public LogicCameraFactory(DiContainer container, GameObject logicCameraTemplate)
		{
			this.container = container;
			this.logicCameraTemplate = logicCameraTemplate;
		}

		public ILogicCamera Create(LogicCameraSetting param, CamParams camParams)
		{
			var childContainer = container.CreateSubContainer();

			// A null setting is simply not bound in the child container.
			if (param != null) childContainer.BindInstance(param);

			childContainer.BindInstance(camParams).WithId("CamParams");

			var logicCamera = childContainer.InstantiatePrefab(logicCameraTemplate);
			// Uses the trimmed setting Id, or the template's name when there is no setting.
			logicCamera.name = string.Format("LogicCamera [{0}]", param != null ? param.Id.Trim() : logicCameraTemplate.name);

			// Unity returns null here if the instantiated root has no ILogicCamera component.
			return logicCamera.GetComponent<ILogicCamera>();
		}
	}

	public class CamParams{
		public bool userBehavior;
		public bool isPI;

		public CamParams(){}
		public CamParams(IConfiguration config, IExerciseConfiguration exercise)
		{
			isPI = config.ProductModel.IsPI;
			// True when any parameter key exactly matches BREATHALYZER_LEVEL, compared
			// case-sensitively.
			userBehavior = exercise.ExerciseTemplate.Parameters.ToList().Any(x => x.key.Equals("BREATHALYZER_LEVEL"));
		}
	}
}
