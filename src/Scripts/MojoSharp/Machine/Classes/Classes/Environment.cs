/*
 * Lets scripts change simulated conditions through the injected environment service. Each method
 * pops exactly one string from the VM stack, uppercases it, parses it into one of the
 * EnvironmentParams enums and queues the service call with MainThread.Execute, so parsing runs on
 * the calling side and only the service call is deferred. Weather, daytime and asphalt modifier
 * all go through SetModifier, told apart only by the enum type of the argument, while intensity
 * and wind settings have their own setters.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using Zenject;
using System;

namespace MojoSharp.Machine
{
    public class Environment : Class
    {
        [Inject]
        private IEnvironmentService environment;

        public Environment(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        [ClassMethod("void", "string selectedWeather", "Set the selected Weather. Values: SUNNY - CLOUDY - RAINY - ICY - HAIL - SNOW")]
        public void ChangeWeather()
        {
            // A script value "rainy" is uppercased to "RAINY" before ParseValue sees it.
            EnvironmentParams.TWeather weather = EnumUtils.ParseValue<EnvironmentParams.TWeather>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetModifier(weather));
        }
        [ClassMethod("void", "string selectedDayTime", "Set the selected Weather. Values: DAY - DUSK - NIGHT - DAWN .")]
        public void ChangeDayTime()
        {
            EnvironmentParams.TDaytime daytime = EnumUtils.ParseValue<EnvironmentParams.TDaytime>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetModifier(daytime));
        }
        [ClassMethod("void", "string selectedIntensity", "Set the selected Intensity. Values: NONE - LOW - MODERATE - HIGH")]
        public void SetIntensity()
        {
            EnvironmentParams.TIntensity intensity = EnumUtils.ParseValue<EnvironmentParams.TIntensity>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetIntensity(intensity));
        }
        [ClassMethod("void", "string selectedAsphalt", "Set the selected Asphalt Modifier. Values: AQUAPLANING - OIL - DEGRADEDASPHALT")]
        public void ModifyAsphalt()
        {
            // Passes a TModifier to the same SetModifier name used for weather and daytime; the
            // argument's enum type is the only thing telling these three calls apart.
            EnvironmentParams.TModifier modifier = EnumUtils.ParseValue<EnvironmentParams.TModifier>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetModifier(modifier));
        }
        [ClassMethod("void", "string direction", "Set the selected Wind Direction. Values: NORTH, SOUTH, EAST, WEST")]
        public void ChangeWindDirection()
        {
            EnvironmentParams.TDirection direction = EnumUtils.ParseValue<EnvironmentParams.TDirection>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetWindDirection(direction));
        }

        [ClassMethod("void", "string intensity", "Set the selected Wind Intensity. Values:  NONE - LOW - MODERATE - HIGH")]
        public void ChangeWindIntensity()
        {
            // Reuses TIntensity, the same enum SetIntensity parses, so both accept the same names.
            EnvironmentParams.TIntensity direction = EnumUtils.ParseValue<EnvironmentParams.TIntensity>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => environment.SetWindIntensity(direction));
        }
    }
}
