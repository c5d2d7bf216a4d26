using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class InputFiltersTests
    {
        // The keyboard in place of the Babel board: which buttons are held, pressed this frame, and axis values.
        private sealed class Keyboard : IInputService
        {
            public readonly HashSet<int> Held = new HashSet<int>(), Down = new HashSet<int>(), Up = new HashSet<int>();
            public readonly Dictionary<int, float> Axes = new Dictionary<int, float>();
            public string ServiceName => "Keyboard";
            public bool IsServiceReady => true;
            public event ServiceReady OnServiceReady { add { } remove { } }
            public event ServiceInitializationFailed OnServiceFailed { add { } remove { } }
            public void GlobalInitialization() { }
            public bool GetAnyButton() => Held.Count > 0;
            public bool GetButton(int id) => Held.Contains(id);
            public bool GetButtonUp(int id) => Up.Contains(id);
            public bool GetButtonDown(int id) => Down.Contains(id);
            public float GetButtonTimePressed(int id) => 0;
            public bool GetButtonTimedPressUp(int id, float time, float maxTime) => false;
            public bool GetButtonTimedPressDown(int id, float pressedTime) => false;
            public bool GetButtonTimedPress(int id, float pressedTime) => false;
            public float GetAxis(int id) => Axes.TryGetValue(id, out float v) ? v : 0f;
            public void SubscribeAxis(Action<InputEventData> callback, int actionId) { }
            public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId) { }
            public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId) { }
            public void UnsubscribeAxis(Action<InputEventData> callback, int actionId) { }
            public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId) { }
            public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId) { }
            public int[] GetActionAxis() => new int[0];
            public int[] GetActionButtons() => new int[0];
            public string[] GetEventsInfo() => new string[0];
        }

        // The chain GlobalInputInstaller.DecorateInput binds when no Babel board is found:
        // InvertFilter -> FlankFilter -> DialFilter -> the Rewired input (here the keyboard).
        private static (IInputService input, DiContainer container) KeyboardChain(Keyboard keyboard)
        {
            var container = new DiContainer();
            Type[] decorators = { typeof(InvertFilter), typeof(FlankFilter), typeof(DialFilter) };
            for (int i = 0; i < decorators.Length; i++)
            {
                container.Bind<IInitializable>().To(decorators[i]).AsSingle();
                container.Bind<ITickable>().To(decorators[i]).AsSingle();
                if (i == 0) container.Bind<IInputService>().To(decorators[i]).AsSingle();
                else container.Bind<IInputService>().To(decorators[i]).AsSingle().WhenInjectedInto(decorators[i - 1]);
            }
            container.BindInstance<IInputService>(keyboard).WhenInjectedInto<DialFilter>();
            var input = container.Resolve<IInputService>();
            foreach (var init in container.Resolve<List<IInitializable>>()) init.Initialize();
            return (input, container);
        }

        private static void Frame(DiContainer container)
        {
            foreach (var tick in container.Resolve<List<ITickable>>()) tick.Tick();
        }

        // Job: without the cockpit, a key press latches a switch (FlankFilter) and the inverted contacts
        // (InvertFilter: 64, 65, 66) read the other way round; buttons of neither pass through.
        [Fact]
        public void KeyPressLatchesSwitchesThroughTheKeyboardChain()
        {
            var keyboard = new Keyboard();
            var (input, container) = KeyboardChain(keyboard);
            Assert.IsType<InvertFilter>(input);

            Assert.False(input.GetButton(64));   // flanked default "on", inverted: off
            Assert.False(input.GetButton(30));

            keyboard.Down.UnionWith(new[] { 64, 30 });
            Frame(container);
            keyboard.Down.Clear();
            Frame(container);
            Assert.True(input.GetButton(64));
            Assert.True(input.GetButton(30));     // stays on after the key is released

            keyboard.Down.Add(30);
            Frame(container);
            Assert.False(input.GetButton(30));    // a second press switches it off

            keyboard.Held.Add(1);
            Assert.True(input.GetButton(1));
        }

        // A latched switch reports no release while it is on; once off, the key's own release shows.
        [Fact]
        public void LatchedSwitchHidesTheKeyRelease()
        {
            var keyboard = new Keyboard();
            var (input, container) = KeyboardChain(keyboard);
            keyboard.Up.Add(30);
            Assert.True(input.GetButtonUp(30));

            keyboard.Down.Add(30);
            Frame(container);
            Assert.False(input.GetButtonUp(30));
        }

        // The dial (axis 278) integrates the key axis over time and stays within 0..1; other axes pass as they are.
        [Fact]
        public void DialIntegratesItsAxisWithinZeroAndOne()
        {
            var keyboard = new Keyboard();
            var (input, _) = KeyboardChain(keyboard);
            UnityEngine.StandIn.Player.Frame();
            float dt = Time.deltaTime;
            Assert.True(dt > 0f && dt < 0.5f);

            keyboard.Axes[278] = 1f;
            Assert.Equal(dt, input.GetAxis(278), 5);
            Assert.Equal(2 * dt, input.GetAxis(278), 5);
            for (int i = 0; i < 2 / dt; i++) input.GetAxis(278);
            Assert.Equal(1f, input.GetAxis(278));

            keyboard.Axes[278] = -1f;
            Assert.Equal(1f - dt, input.GetAxis(278), 5);

            keyboard.Axes[5] = -0.7f;
            Assert.Equal(-0.7f, input.GetAxis(5));
        }

        // Job (instructor PC, GlobalInputInstaller.InitializeInputForPI): 32 always reads pressed, 30 inverted,
        // 120/121 switch the lights 8 -> 9 -> 10 on and back off in order.
        [Fact]
        public void InstructorFilterFakesInvertsAndStepsTheLights()
        {
            var keyboard = new Keyboard();
            var container = new DiContainer();
            container.BindInstance<IInputService>(keyboard).WhenInjectedInto<PIFilter>();
            container.Bind<IInputService>().To<PIFilter>().AsSingle();
            var pi = (PIFilter)container.Resolve<IInputService>();
            pi.Initialize();

            Assert.True(pi.GetButton(32));
            Assert.True(pi.GetButton(30));
            keyboard.Down.Add(120);
            pi.Tick();
            pi.Tick();
            Assert.True(pi.GetButton(8) && pi.GetButton(9));
            Assert.False(pi.GetButton(10));

            keyboard.Down.Clear();
            keyboard.Down.Add(121);
            pi.Tick();
            Assert.True(pi.GetButton(8));
            Assert.False(pi.GetButton(9));
        }
    }
}
