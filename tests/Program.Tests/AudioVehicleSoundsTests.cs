using TellaDor.Services;
using TellaDor.Services.Audio;
using UnityEngine;
using UnityEngine.StandIn;
using VehicleDynamics;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class AudioVehicleSoundsTests
    {
        // Job (audio in the exercise): the product's bank is loaded; the truck's sounds (its VehicleSounds) are set up in
        // the scene when the exercise has loaded, and the horn key and the left blinker key play their events on the truck.
        [Fact]
        public void TheBankLoadsAndTheTruckSoundsFollowItsControls()
        {
            DiContainer scene = ExerciseRunTests.StartExercise();
            Assert.True(scene.Resolve<IGlobalAudioService>().IsBankLoaded());
            scene.Resolve<TellaDor.Signals.SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            GameObject truck = scene.Resolve<IVehicleService>().MainVehicle.Model3D;

            Input.SetKey(KeyCode.H, true);
            Player.Run(2);
            Assert.True(AkSoundEngine.IsPlaying("Horn_On", truck));
            Input.SetKey(KeyCode.H, false);
            Player.Run(2);
            Assert.True(AkSoundEngine.IsPlaying("Horn_Off", truck));

            Assert.False(AkSoundEngine.IsPlaying("Indicadores_On", truck));
            Input.SetKey(KeyCode.Z, true);
            Player.Run(2);
            Input.SetKey(KeyCode.Z, false);
            Player.Run(10);
            Assert.True(AkSoundEngine.IsPlaying("Indicadores_On", truck));
        }
    }
}
