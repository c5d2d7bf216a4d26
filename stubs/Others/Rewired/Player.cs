// Stand-in for Rewired: Player, the holder of controllers and maps whose actions the program reads
// (buttons, axes, timed presses) and whose input events it subscribes to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public struct InputActionEventData
    {
        public readonly int playerId;
        public readonly int actionId;
        public readonly string actionName;
        public readonly InputActionEventType eventType;
        readonly float value;

        public InputActionEventData(int playerId, int actionId, string actionName, InputActionEventType eventType, float value)
        {
            this.playerId = playerId;
            this.actionId = actionId;
            this.actionName = actionName;
            this.eventType = eventType;
            this.value = value;
        }

        public float GetAxis() => value;

        public bool GetButton() => Math.Abs(value) >= 0.5f;
    }

    public class Player
    {
        public class MapHelper
        {
            readonly List<ControllerMap> maps = new List<ControllerMap>();

            public void AddMap(ControllerMap map) => maps.Add(map);

            public IEnumerable<ControllerMap> GetAllMaps() => maps.ToList();

            public IEnumerable<ControllerMap> GetAllMaps(ControllerType controllerType) => maps.Where(m => m.controllerType == controllerType).ToList();

            public IEnumerable<ControllerMap> GetAllMapsInCategory(string categoryName)
            {
                int categoryId = ReInput.mapping.GetMapCategoryId(categoryName);
                return maps.Where(m => m.categoryId == categoryId).ToList();
            }

            public void SetAllMapsEnabled(bool state)
            {
                foreach (ControllerMap m in maps) m.enabled = state;
            }

            public void SetAllMapsEnabled(bool state, ControllerType controllerType)
            {
                foreach (ControllerMap m in maps) if (m.controllerType == controllerType) m.enabled = state;
            }

            public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId)
            {
                foreach (ControllerMap m in maps)
                    if (m.controllerType == controllerType && m.categoryId == categoryId && m.layoutId == layoutId) m.enabled = state;
            }

            public void SetMapsEnabled(bool state, ControllerType controllerType, string categoryName, string layoutName)
            {
                int layoutId = controllerType == ControllerType.Custom
                    ? ReInput.mapping.GetCustomControllerLayoutId(layoutName)
                    : ReInput.mapping.GetKeyboardLayoutId(layoutName);
                SetMapsEnabled(state, controllerType, ReInput.mapping.GetMapCategoryId(categoryName), layoutId);
            }

            internal IEnumerable<ControllerMap> Enabled => maps.Where(m => m.enabled);
        }

        public class ControllerHelper
        {
            internal readonly List<Controller> assigned = new List<Controller>();
            public readonly MapHelper maps = new MapHelper();

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                    foreach (Player p in ReInput.players.AllPlayers) p.controllers.assigned.Remove(controller);
                if (!assigned.Contains(controller)) assigned.Add(controller);
            }

            // A custom controller asked for by a tag that no configuration set up is made then and given to the player,
            // with an empty map of its own (no element bound yet).
            public T GetControllerWithTag<T>(string tag) where T : Controller
            {
                T found = assigned.OfType<T>().FirstOrDefault(c => c.tag == tag);
                if (found == null && typeof(T).IsAssignableFrom(typeof(CustomController)))
                {
                    int id = assigned.OfType<CustomController>().Count();
                    var made = new CustomController(id, tag, tag);
                    assigned.Add(made);
                    maps.AddMap(new ControllerMap { controllerId = id, controllerType = ControllerType.Custom });
                    found = (T)(Controller)made;
                }
                return found;
            }

            public bool ContainsController(Controller controller) => assigned.Contains(controller);
        }

        class ActionState
        {
            public float value, previous;
            public double pressedSince = -1, previousHeld;
        }

        class EventDelegate
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType updateLoop;
            public InputActionEventType eventType;
            public int actionId;
        }

        public readonly int id;
        public readonly string name;
        public bool isPlaying = true;
        public readonly ControllerHelper controllers = new ControllerHelper();

        readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        readonly List<EventDelegate> delegates = new List<EventDelegate>();

        public Player(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        ActionState State(int actionId)
        {
            if (!states.TryGetValue(actionId, out ActionState s)) states[actionId] = s = new ActionState();
            return s;
        }

        static bool IsPressed(float value) => Math.Abs(value) >= 0.5f;

        // Value of an action from the enabled maps of this player's controllers: the element of largest magnitude.
        // A custom controller with no bound element in this player binds its elements to the actions of the same name.
        float ReadAction(int actionId)
        {
            if (!isPlaying) return 0f;
            float best = 0f;
            string actionName = ReInput.mapping.GetActionName(actionId);
            foreach (Controller c in controllers.assigned)
            {
                if (c.type != ControllerType.Custom || actionName == null) continue;
                if (controllers.maps.GetAllMaps().Any(m => m.controllerId == c.id && m.controllerType == ControllerType.Custom && m.AllMaps.Count > 0)) continue;
                float v = c.GetElementValue(actionName);
                if (Math.Abs(v) > Math.Abs(best)) best = v;
            }
            foreach (ControllerMap map in controllers.maps.Enabled)
            {
                Controller c = controllers.assigned.FirstOrDefault(x => x.id == map.controllerId && x.type == map.controllerType);
                if (c == null) continue;
                foreach (ActionElementMap aem in map.AllMaps)
                {
                    if (aem.actionId != actionId) continue;
                    float v = c.GetElementValue(aem.elementIdentifierId);
                    if (aem.elementType == ControllerElementType.Button) v = IsPressed(v) ? aem.axisContribution : 0f;
                    if (Math.Abs(v) > Math.Abs(best)) best = v;
                }
            }
            return best;
        }

        // One input frame: samples every action, then raises the subscribed events.
        internal void Update(double time)
        {
            foreach (InputAction action in ReInput.mapping.Actions)
            {
                ActionState s = State(action.id);
                s.previous = s.value;
                s.previousHeld = s.pressedSince >= 0 ? time - s.pressedSince : 0;
                s.value = ReadAction(action.id);
                bool now = IsPressed(s.value), before = IsPressed(s.previous);
                if (now && !before) s.pressedSince = time;
                else if (!now) s.pressedSince = -1;
            }
            foreach (EventDelegate d in delegates.ToArray())
            {
                ActionState s = State(d.actionId);
                bool fire = d.eventType switch
                {
                    InputActionEventType.ButtonJustPressed => IsPressed(s.value) && !IsPressed(s.previous),
                    InputActionEventType.ButtonJustReleased => !IsPressed(s.value) && IsPressed(s.previous),
                    InputActionEventType.AxisActiveOrJustInactive => s.value != 0f || s.previous != 0f,
                    _ => false
                };
                if (fire)
                    d.callback(new InputActionEventData(id, d.actionId, ReInput.mapping.GetActionName(d.actionId), d.eventType, s.value));
            }
        }

        int Id(string actionName) => ReInput.mapping.GetActionId(actionName);

        public float GetAxis(int actionId) => State(actionId).value;
        public float GetAxis(string actionName) => GetAxis(Id(actionName));
        public float GetAxisRaw(int actionId) => State(actionId).value;
        public float GetAxisRaw(string actionName) => GetAxisRaw(Id(actionName));

        public bool GetButton(int actionId) => IsPressed(State(actionId).value);
        public bool GetButton(string actionName) => GetButton(Id(actionName));
        public bool GetButtonDown(int actionId) { ActionState s = State(actionId); return IsPressed(s.value) && !IsPressed(s.previous); }
        public bool GetButtonDown(string actionName) => GetButtonDown(Id(actionName));
        public bool GetButtonUp(int actionId) { ActionState s = State(actionId); return !IsPressed(s.value) && IsPressed(s.previous); }
        public bool GetButtonUp(string actionName) => GetButtonUp(Id(actionName));
        public bool GetNegativeButton(int actionId) => State(actionId).value <= -0.5f;
        public bool GetNegativeButton(string actionName) => GetNegativeButton(Id(actionName));

        public bool GetAnyButton() => states.Values.Any(s => IsPressed(s.value));

        // Seconds the button has been held, 0 when released.
        public float GetButtonTimePressed(int actionId)
        {
            ActionState s = State(actionId);
            return s.pressedSince >= 0 ? (float)(ReInput.time - s.pressedSince) : 0f;
        }

        // Held for at least the given time.
        public bool GetButtonTimedPress(int actionId, float time) => GetButton(actionId) && GetButtonTimePressed(actionId) >= time;

        // The frame in which the held time reaches the given time.
        public bool GetButtonTimedPressDown(int actionId, float time)
        {
            ActionState s = State(actionId);
            if (s.pressedSince < 0) return false;
            double held = ReInput.time - s.pressedSince;
            double heldBefore = IsPressed(s.previous) ? held - ReInput.deltaTime : -1;
            return held >= time && heldBefore < time;
        }

        // Released this frame after being held at least the given time (and, when expireIn > 0, not more than time + expireIn).
        public bool GetButtonTimedPressUp(int actionId, float time, float expireIn)
        {
            ActionState s = State(actionId);
            if (!GetButtonUp(actionId)) return false;
            double held = s.previousHeld;
            return held >= time && (expireIn <= 0 || held <= time + expireIn);
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            delegates.Add(new EventDelegate { callback = callback, updateLoop = updateLoop, eventType = eventType, actionId = actionId });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            AddInputEventDelegate(callback, updateLoop, eventType, Id(actionName));
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            delegates.RemoveAll(d => d.callback == callback);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId)
        {
            delegates.RemoveAll(d => d.callback == callback && d.eventType == eventType && d.actionId == actionId);
        }
    }
}
