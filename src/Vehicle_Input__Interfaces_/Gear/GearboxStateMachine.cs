/*
 * Maps gear-lever events to manual gears 0 to 5 with a small state machine and forwards each
 * resulting gear to an IGearbox through SetManualGear. Gear 0 is the start state. FullUp and
 * FullDown step through 1 to 5. From 0, FullDown reaches 1 and FullUp reaches 2, while MiddleUp
 * from 1 or MiddleDown from 2 returns to 0. Events with no transition leave the gear unchanged.
 * Dispose nulls every transition table, after which NextGear throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
    public class GearboxStateMachine : IGearStateMachine
    {
        public enum Event
        {
            MiddleDown,
            FullDown,
            MiddleUp,
            FullUp
        }

        private State[] gears;
        private State currentState;
        private IGearbox gearbox;

        public GearboxStateMachine(IGearbox gearbox)
        {
            this.gearbox = gearbox;
            CreateStateMachine();
        }

        private void CreateStateMachine()
        {
            // MANUAL GEARBOX STATE MACHINE
            State one = new State(1);
            State zero = new State(0);
            State two = new State(2);
            State three = new State(3);
            State four = new State(4);
            State five = new State(5);

            // Indexed by gear number. Only Dispose uses it, to reach every state.
            gears = new State[6]
            {
                zero,
                one,
                two,
                three,
                four,
                five
            };

            one.AddTransition(Event.FullUp, two);
            two.AddTransition(Event.FullUp, three);
            three.AddTransition(Event.FullUp, four);
            four.AddTransition(Event.FullUp, five);
            five.AddTransition(Event.FullDown, four);
            four.AddTransition(Event.FullDown, three);
            three.AddTransition(Event.FullDown, two);
            two.AddTransition(Event.FullDown, one);
            one.AddTransition(Event.MiddleUp, zero);
            two.AddTransition(Event.MiddleDown, zero);
            // Middle up/down state from Neutral has no transition. Undefined.
            zero.AddTransition(Event.FullDown, one);
            zero.AddTransition(Event.FullUp, two);

            currentState = zero;
        }

        public int GetCurrentGear()
        {
            return currentState.gear;
        }

        public void NextGear(Event e)
        {
            // Example: from 0, FullUp gives 2, MiddleDown gives 0 and FullDown gives 1. The gear
            // is sent even when it did not change; SetManualGear then decides whether to write it.
            currentState = currentState.HandleEvent(e);
            gearbox.SetManualGear(currentState.gear);
        }

        public void Dispose()
        {
            for (int i = 0; i < gears.Length; i++)
            {
                gears[i].Dispose();
            }
            gears = null;
        }

        private class State
        {
            public int gear;
            Dictionary<Event, State> transitions;

            public State(int gear)
            {
                this.gear = gear;
                transitions = new Dictionary<Event, State>();
            }

            public void AddTransition(Event e, State s)
            {
                // Assigning through the indexer replaces an earlier transition for the same event
                // instead of throwing.
                transitions[e] = s;
            }

            public State HandleEvent(Event e)
            {
                State handlingState;
                bool foundState = transitions.TryGetValue(e, out handlingState);
                if (foundState) return handlingState;
                // Unmatched events keep the machine in this state.
                return this;
            }

            public void Dispose()
            {
                transitions.Clear();
                transitions = null;
            }
        }
    }
}
