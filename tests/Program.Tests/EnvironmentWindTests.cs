using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleFactory;
using Xunit;
using static TellaDor.Services.PhysicEnvironmentService;

namespace Program.Tests
{
    public class EnvironmentWindTests
    {
        // Job (weather set by the exercise and the instructor; the wind part of PhysicEnvironmentService): the
        // exercise's WIND_INTENSITY and WIND_DIRECTION (as the parser reads them) set the wind blowing on the vehicle;
        // the instructor's new intensity keeps the direction; a new direction keeps the intensity, is announced and
        // is named in the menu by its compass point.
        [Fact]
        public void ExerciseAndInstructorSetTheWindOnTheVehicle()
        {
            var (parser, p) = Fake.Pair<IVehicleConfigurationParserService>();
            p.Answers["WindIntesity"] = () => "MODERATE";
            p.Answers["WindDirection"] = () => "EAST";
            p.Answers["WindSpace"] = () => "SELF";
            var (environment, env) = Fake.Pair<IEnvironmentService>();
            var drag = new GameObject("Wind").AddComponent<DragForceManager>();

            var wind = new PhysicWindManager(drag, parser, environment);
            Assert.Equal(new Vector3(30f, 0f, 0f), drag.mainVelocity);
            Assert.Equal(Space.Self, drag.space);
            Assert.True(drag.hasGusts);
            Assert.Equal(WindDirection.RIGHT, wind.CurrentWindDirection);

            env.Raise("OnWindConfiguration", EnvironmentParams.TIntensity.HIGH, EnvironmentParams.TDirection.NORTH);
            Assert.Equal(new Vector3(37f, 0f, 0f), drag.mainVelocity);

            WindDirection announced = WindDirection.FRONT;
            wind.OnChangeWindDirection += d => announced = d;
            wind.SetWindDirection(WindDirection.BACK);
            Assert.Equal(new Vector3(0f, 0f, -37f), drag.mainVelocity);
            Assert.Equal(WindDirection.BACK, announced);
            Assert.Equal("SOUTH", wind.GetMenuKeyWindDirection(WindDirection.BACK));

            wind.Dispose();
            env.Raise("OnWindConfiguration", EnvironmentParams.TIntensity.NONE, EnvironmentParams.TDirection.NORTH);
            Assert.Equal(new Vector3(0f, 0f, -37f), drag.mainVelocity);
            Object.Destroy(drag.gameObject);
        }
    }
}
