using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Audio.Managers;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;
using static Program.Tests.InputDriveTests;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace Program.Tests
{
    public class AudioSceneTests
    {
        // Job (the scene's audio managers in the exercise, from the truck's sounds and the scenery): the engine's sound
        // follows the ignition and its rpm; a gear change, the brake released, the wipers lever (silent with the key off),
        // the instructor's rain and wind, a traffic car driving and the traffic light changing each sound.
        [Fact]
        public void TheSceneSoundsFollowTheirCauses()
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: c => c.Resolve<IContextService>().OriginalExerciseParameteres["TRAFFIC_INTENSITY"] = "1.00");
            // Away from the logic camera, which stays at the origin (its FSM that follows the driver is an engine asset).
            scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform.position = new Vector3(5, 0, 20);
            SpawnTruck(scene);
            GameObject truck = scene.Resolve<IVehicleService>().MainVehicle.Model3D;
            Assert.False(AkSoundEngine.IsPlaying("Motor_On", truck));
            Tap(KeyCode.Alpha8);
            Assert.False(AkSoundEngine.IsPlaying("Wiper_Washer_On", truck));

            Tap(KeyCode.K);
            Tap(KeyCode.T);
            Player.Run(5);
            Assert.True(AkSoundEngine.IsPlaying("Motor_On", truck) && AkSoundEngine.IsPlaying("Interior_On", truck));
            float idle = AkSoundEngine.RtpcOf("Rpm", null);
            Press(KeyCode.UpArrow);
            Player.Run(60);
            Assert.True(AkSoundEngine.RtpcOf("Rpm", null) > idle);
            Press(KeyCode.UpArrow, false);

            Press(KeyCode.C);
            Tap(KeyCode.E);
            Press(KeyCode.C, false);
            Assert.True(AkSoundEngine.IsPlaying("Marcha_In", truck));

            Press(KeyCode.DownArrow);
            Player.Run(30);
            Press(KeyCode.DownArrow, false);
            Player.Run(5);
            Assert.True(AkSoundEngine.IsPlaying("Air_Brake", truck));

            Press(KeyCode.Alpha8);
            Assert.True(AkSoundEngine.IsPlaying("Wiper_Washer_On", truck));
            Assert.Equal("2", AkSoundEngine.SwitchOf("Wiper_Washer_Velocity", truck));

            var environment = scene.Resolve<IEnvironmentService>();
            environment.SetModifier(TWeather.RAINY);
            environment.SetIntensity(TIntensity.HIGH);
            environment.SetWindIntensity(TIntensity.HIGH);
            Player.Run(5);
            GameObject weather = Object.FindObjectOfType<EnvironmentAudioManager>().gameObject;
            Assert.True(AkSoundEngine.IsPlaying("Weather_On", weather));
            Assert.Equal("High", AkSoundEngine.SwitchOf("Weather_Rain", weather));
            GameObject wind = Object.FindObjectOfType<WindAudioManager>().gameObject;
            Assert.True(AkSoundEngine.IsPlaying("Wind_On", wind));
            Assert.Equal("Wind", AkSoundEngine.SwitchOf("Wind_High", wind));
            Assert.True(AkSoundEngine.RtpcOf("Wind", wind) > 0.5f);
            Press(KeyCode.Alpha8, false);

            var traffic = (TrafficService)scene.Resolve<ITrafficService>();
            var cars = traffic.TrafficSpawner.TrafficCars.Where(c => c != null).Select(c => c.GetComponentInChildren<TrafficAudioManager>()).Where(m => m != null).Select(m => m.gameObject).ToList();
            Assert.All(cars, car => Assert.True(AkSoundEngine.IsPlaying("Car_Entities", car)));
            // a car may spawn held at the red light: one of them drives
            for (int i = 0; i < 600 && !cars.Any(car => AkSoundEngine.SwitchOf("Velocity_Entities", car) == "Mid"); i++) Player.Run(1);
            Assert.Contains(cars, car => AkSoundEngine.SwitchOf("Velocity_Entities", car) == "Mid");

            GameObject light = Object.FindObjectOfType<TrafficLightAudioManager>().gameObject;
            for (int i = 0; i < 900 && AkSoundEngine.SwitchOf("Traffic_Lights", light) != "Red"; i++) Player.Run(1);
            Assert.True(AkSoundEngine.IsPlaying("T_Lights_On", light));
            for (int i = 0; i < 900 && AkSoundEngine.SwitchOf("Traffic_Lights", light) != "Green"; i++) Player.Run(1);
            Assert.True(AkSoundEngine.IsPlaying("T_Lights_On", light));
        }

        // The bus's sounds (its VehicleSounds add BusAudio): the crowd inside follows the exercise's load, and the ramp
        // sounds while it moves (the secondary doors' key held).
        [Fact]
        public void TheBusCrowdFollowsItsLoadAndTheRampSoundsWhileItMoves()
        {
            DiContainer scene = ExerciseRunTests.StartExercise("URBAN_BUS", c => c.Resolve<IContextService>().OriginalExerciseParameteres["WEIGHT_CHARGE"] = "50");
            SpawnTruck(scene);
            GameObject crowd = Object.FindObjectOfType<BusAudioManager>().gameObject;
            Assert.True(AkSoundEngine.IsPlaying("Crowd_Bus_In", crowd));
            Assert.Equal(50f, AkSoundEngine.RtpcOf("Crowd_Intensity_Bus_In", null));

            Input.SetKey(KeyCode.R, true);
            Player.Run(150);
            Assert.True(AkSoundEngine.IsPlaying("Entrance_Ramp", crowd));
            Input.SetKey(KeyCode.R, false);
            Player.Run(60 * 20);
            Assert.False(AkSoundEngine.IsPlaying("Entrance_Ramp", crowd));
        }
    }
}
