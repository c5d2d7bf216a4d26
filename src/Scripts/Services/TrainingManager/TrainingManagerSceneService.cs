/*
 * Scene-side training manager service. Once InitializeInScene is called, it collects the MojoSharp
 * manager, smart exercise, user vehicle and prefab components from its own GameObject, initialises
 * the step manager with the exercise configuration and announces readiness. Objective and
 * smart-object calls go through the MojoManager context, so they need InitializeInScene first. It
 * also resolves the exercise's folder and video location from the training file path held in the
 * context service.
 */
using System;
using DG.Tweening;
using TellaDor.Configuration;
using TellaDor.Metrics;
using UnityEngine;
using System.Linq;
using System.IO;
using UnityEngine.Video;
using TellaDor.Services;
using Zenject;
using TellaDor.Training;
using TrainingManager;
using MojoSharp;
using MojoSharp.SmartObjects;

namespace TellaDor.Services.TrainingManager
{
    public class TrainingManagerSceneService : MonoBehaviour, ITrainingManagerSceneService
    {
        [Inject]
        IContextService context;
        /// <summary>
        /// Optional binding that may stay null, hence the null-conditional call in FinalizeInScene.
        /// </summary>
        [InjectOptional]
        ITrainingManagerGlobalService tmGlobalService;
        IExerciseConfiguration exercise;
        MojoSharp.MojoManager MojoManager;

        [SerializeField]
        TrainingManagerStepManager stepManager;

        VideoClip exerciseVideo;

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady
        {
            get;
            private set;
        }
        public event Action OnExerciseEnded;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public MojoSharp.SmartObjects.SmartExercise SmartExercise { get; private set; }

        public MojoSharp.SmartObjects.SmartUserVehicle SmartUserVehicle { get; private set; }

        public TrainingManagerScenePrefabs Prefabs { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            exercise = exerciseConfiguration;
            MojoManager = GetComponent<MojoManager>();
            SmartExercise = GetComponent<SmartExercise>();
            SmartUserVehicle = GetComponent<SmartUserVehicle>();
            Prefabs = GetComponent<TrainingManagerScenePrefabs>();
            stepManager.Init(exerciseConfiguration);

            // Set only after every component and the step manager are in place, so listeners of
            // OnServiceReady can use them.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            stepManager.Finalize();
            tmGlobalService?.Clear();
        }

        public void OnExerciseEndInScene()
        {
            
        }

        public void EndExercise()
        {
            OnExerciseEnded?.Invoke();
        }

        public void AddSmartObject(SmartObject smartGo)
        {
            MojoManager.Context.AddSmartObject(smartGo);
        }

        public void DeclareObjective(global::TrainingManager.TMGoal goal)
        {
            // Objectives are keyed by the goal alias, so GetObjective must be given a goal with
            // the same alias.
            MojoManager.Context.Objectives.Declare(goal.Alias, goal.Repetitions);
        }

        public MojoSharp.Context.Objective GetObjective(global::TrainingManager.TMGoal goal)
        {
            return MojoManager.Context.Objectives.GetValue(goal.Alias);
        }
        
        public string GetExerciseFolder ()
        {
            string tmFilePath = context.GetVariableValue<string>(ContextParamKeys.PARAM_TM_FILE);
            string exerciseFolderPath = Path.GetDirectoryName(tmFilePath);
            // Keeps only the last directory name, splitting on both separator styles; for example,
            // a file at TrainingManager/Ex1/exercise.tm gives Ex1.
            string exercisesFolder = exerciseFolderPath.Split('\\', '/').Last();  
            return exercisesFolder;
        }

        public string VideoPath()
        {
            // Only the first Video resource is used; an exercise without one yields an empty path.
            var video = exercise.ExerciseTemplate.TrainingManagerExercise.Resources.FirstOrDefault(res => res.Type == global::TrainingManager.TMResource.TMResourceType.Video);
            
            if (null == video)
                return string.Empty;
            
            else
                return "File://" + Application.streamingAssetsPath + "/TrainingManager/" + GetExerciseFolder() + "/videos/" + video.Path;
        }

        public T GetStep<T>() where T : BaseTrainingManagerStep
        {
            return stepManager.GetStep<T>();
        }
    }
}
