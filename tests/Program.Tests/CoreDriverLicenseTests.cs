using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TrainingManager;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Licence points: in a Training Manager exercise the scene's DriverLicenseService starts from the
    // exercise's licence points and takes off the points its infraction list gives each infraction committed.
    public class CoreDriverLicenseTests
    {
        private static (DriverLicenseService, Action<InfractionEventData>) Service(TmExercise tmExercise)
        {
            var infractions = Fake.Of<IInfractionService>();
            var container = new DiContainer();
            container.BindInstance(infractions);
            container.Bind<DriverLicenseService>().AsSingle();
            var service = container.Resolve<DriverLicenseService>();
            service.InitializeInScene(new ExerciseConfiguration(new ExerciseTemplate("Parking", "", "") { TrainingManagerExercise = tmExercise }));
            var subscribed = Fake.Of(infractions).Calls.Find(call => call.Name == "SubscribeAnyInfraction");
            return (service, (Action<InfractionEventData>)subscribed.Args?[0]);
        }

        private static InfractionEventData Committed(InfractionId id) => new InfractionEventData(id, Category.Infraction, 1, "", 0f);

        [Fact]
        public void InfractionsTakeOffTheirPointsDownToZero()
        {
            var (service, commit) = Service(new TmExercise
            {
                TotalLicensePoints = 12,
                Infractions = new List<TMInfraction>
                {
                    new TMInfraction { Id = ((int)InfractionId.Collision).ToString(), Points = 4 },
                    new TMInfraction { Id = ((int)InfractionId.DrivingInOppositeDirection).ToString(), Points = 6 },
                },
            });
            Assert.True(service.IsServiceReady);

            commit(Committed(InfractionId.Collision));
            commit(Committed(InfractionId.AnimalCollision));
            Assert.Equal((12, 8), (service.MaxPoints, service.CurrentPoints));
            commit(Committed(InfractionId.DrivingInOppositeDirection));
            commit(Committed(InfractionId.DrivingInOppositeDirection));

            Assert.Equal(0, service.CurrentPoints);
        }

        [Fact]
        public void AnExerciseWithoutTrainingManagerContentHasNoLicencePoints()
        {
            var (service, commit) = Service(null);

            Assert.True(service.IsServiceReady);
            Assert.Null(commit);
            Assert.Equal((0, 0), (service.MaxPoints, service.CurrentPoints));
        }
    }
}
