/*
 * Keeps a license point balance for one exercise. The balance starts at the template's total, and
 * each reported infraction that the template prices subtracts its points, never going below zero.
 * InitializeInScene loads the price table and subscribes to infractions before it raises
 * readiness. FinalizeInScene empties the table.
 */
using System.Collections.Generic;
using TellaDor.Exercise;
using TellaDor.Services.Infraction;
using TrainingManager;
using Zenject;

namespace TellaDor.Services
{
    public class DriverLicenseService : IDriverLicenseService
    {
        private Dictionary<InfractionId, int> infractionToPoints = new Dictionary<InfractionId, int>();

        [Inject]
        private IInfractionService infractionService;

        public string ServiceName => GetType().ToString();

        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public int CurrentPoints { get; private set; }

        public int MaxPoints { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Without a training manager exercise, the service becomes ready with 0 points and no
            // subscription, so infractions change nothing.
            if (exerciseConfiguration.TrainingManagerExercise == null)
            {
                Initialized();
                return;
            }

            MaxPoints = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.TotalLicensePoints;
            CurrentPoints = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.TotalLicensePoints;

            if (HasInfractions(exerciseConfiguration.ExerciseTemplate))
                LoadInfractions(exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Infractions);

            infractionService.SubscribeAnyInfraction(OnInfraction);

            Initialized();
        }

        private void LoadInfractions(List<TMInfraction> infractions)
        {
            foreach (var infraction in infractions)
            {
                // Ids are numeric strings cast to InfractionId. A non-numeric id makes int.Parse
                // throw FormatException, and a repeated id makes Add throw ArgumentException.
                infractionToPoints.Add((InfractionId)int.Parse(infraction.Id), infraction.Points);
            }
        }

        private void Initialized()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void OnInfraction(InfractionEventData infractionData)
        {
            // With 12 points, an infraction worth 4 leaves 8, and one worth 10 then gives -2,
            // which is clamped to 0. Unpriced infractions are ignored.
            if (infractionToPoints.ContainsKey(infractionData.Id))
                CurrentPoints -= infractionToPoints[infractionData.Id];
        
            if (CurrentPoints < 0)
                CurrentPoints = 0;
        }

        public void FinalizeInScene()
        {
            infractionToPoints.Clear();
            infractionToPoints = new Dictionary<InfractionId, int>();
        }

        public void OnExerciseEndInScene()
        {
        }

        private bool HasInfractions(IExerciseTemplate exercise)
        {
            return ObjectUtil.IsNotNull(exercise.TrainingManagerExercise.Infractions);
        }
    }
}
