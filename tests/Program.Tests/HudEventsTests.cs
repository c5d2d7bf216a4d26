using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.ZMS;
using Xunit;

namespace Program.Tests
{
    // The student picks exercise parameters: the parameter widgets publish the selected ExerciseParam
    // or ExerciseParamValue on the EventHUB (bound by GlobalInstaller) and HCOM_ExerciseParameters, subscribed by
    // message type, updates its panels until it unsubscribes.
    public class HudEventsTests
    {
        private class ParametersPanel
        {
            public readonly List<string> Seen = new List<string>();
            public void OnParamChange(ExerciseParam param) => Seen.Add("param " + param.key);
            public void OnParamValueChange(ExerciseParamValue value) => Seen.Add("value " + value.Value);
        }

        [Fact]
        public void PublishedSelectionReachesSubscribersOfItsTypeUntilTheyUnsubscribe()
        {
            IEventHUB hub = new EventHUB();
            var panel = new ParametersPanel();
            var paramSubscription = hub.Subscribe<ExerciseParam>(panel.OnParamChange);
            var valueSubscription = hub.Subscribe<ExerciseParamValue>(panel.OnParamValueChange);

            hub.Publish(new ExerciseParam("WEATHER_TYPE", "RAIN", "Weather", "Sky"));
            hub.Publish(new ExerciseParamValue("RAIN", "Rain", "", "RAIN", "", ""));
            hub.Publish("a message nobody subscribed to");
            hub.UnSubscribe(paramSubscription);
            hub.Publish(new ExerciseParam("DAYTIME", "NIGHT", "Daytime", "Sun"));
            valueSubscription.Dispose();
            hub.Publish(new ExerciseParamValue("SNOW", "Snow", "", "SNOW", "", ""));

            Assert.Equal(new[] { "param WEATHER_TYPE", "value RAIN" }, panel.Seen);
        }
    }
}
