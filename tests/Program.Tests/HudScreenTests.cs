using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Descriptor to component, and interlude messages: a screen looks up each child descriptor's
    // type in DescriptorsToHandler.xml (read by GlobalInstaller into "descriptorsToComponents"), adds and shows the
    // component(s) named there; ShowMessage then reaches the components that can show messages.
    public class HudScreenTests
    {

        private static DiContainer Container(Dictionary<string, string> descriptorsToComponents)
        {
            var localization = Fake.Of<ILocalizationService>();
            Fake.Of(localization).Returns["Get"] = "Loading scenery";
            var container = new DiContainer();
            container.BindInstance(descriptorsToComponents).WithId("descriptorsToComponents");
            container.BindInstance(Fake.Of<IGUIService>());
            container.BindInstance<ISimulatorModes>(new SimulatorModes());
            container.BindInstance(localization);
            return container;
        }

        [Fact]
        public void InterludeScreenGetsTheShippedComponentOfItsDescriptorAndShowsTheMessageWithElapsedSeconds()
        {
            var map = ParamUtils.LoadParamFile(Path.Combine(TestData.Folder, "configuration/hud/Resources/DescriptorsToHandler.xml"), "map")
                .Values.ToDictionary(p => p.key, p => p.value);
            var root = new GameObject("InterludeScreen");
            var panel = new GameObject("Panel");
            panel.transform.SetParent(root.transform);
            panel.AddComponent<HDES_Interlude>().messageLabel = panel.AddComponent<Text>();
            try
            {
                var screen = Container(map).InstantiateComponent<HSCR_InterludeScreen>(root);
                screen.ShowScreen(null);
                screen.ShowMessage(new InterludeMessageData("interlude_loading_scenery"));

                Assert.NotNull(panel.GetComponent<HCOM_Interlude>());
                Assert.Equal("Loading scenery", panel.GetComponent<Text>().text);
                UnityEngine.StandIn.Player.Run(70);
                Assert.Equal("Loading scenery [1]", panel.GetComponent<Text>().text);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
        }

        // A static screen (a scene singleton) keeps the component its descriptor already has; a descriptor with no
        // entry in the map gets none and the screen still shows.
        [Fact]
        public void StaticScreenKeepsItsComponentAndAnUnmappedDescriptorGetsNone()
        {
            var root = new GameObject("StaticScreen");
            var panel = new GameObject("Panel");
            panel.transform.SetParent(root.transform);
            panel.AddComponent<HDES_Interlude>();
            panel.AddComponent<HCOM_Interlude>();
            var other = new GameObject("Replay");
            other.transform.SetParent(root.transform);
            other.AddComponent<HDES_Replay>();
            try
            {
                var screen = Container(new Dictionary<string, string> { ["TellaDor.HUD.HDES_Interlude"] = "TellaDor.HUD.HCOM_Interlude" })
                    .InstantiateComponent<HSCR_InterludeScreen>(root);
                screen.StaticScreen = true;
                screen.ShowScreen(null);

                Assert.Single(root.GetComponentsInChildren<HCOM_Interlude>());
                Assert.Empty(other.GetComponents<AbstractHComponent>());
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
        }
    }
}
