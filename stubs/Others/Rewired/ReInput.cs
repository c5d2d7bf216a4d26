// Stand-in for Rewired: ReInput, the entry point holding the players, controllers and mapping. ReInput.Update runs one
// input frame: it raises InputSourceUpdateEvent (custom controllers are fed), then every player samples its actions.
// The actions come from the input configuration file, Rewired/Actions.xml under the data folder; the map categories, layouts
// and the players with their maps (keyboard, custom controllers) from Rewired/Maps.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Rewired
{
    public static class ReInput
    {
        public class PlayerHelper
        {
            readonly List<Player> players = new List<Player>();

            public int allPlayerCount => players.Count;

            public IList<Player> AllPlayers => players;

            public Player AddPlayer(int id, string name)
            {
                var p = new Player(id, name);
                players.Add(p);
                mapping.LoadMaps(p);
                InputManager.EnsureRunning();
                return p;
            }

            public Player GetPlayer(int playerId) => players.FirstOrDefault(p => p.id == playerId);

            // A player asked for by a name the configuration does not list is made then.
            public Player GetPlayer(string name)
            {
                InputManager.EnsureRunning();
                return players.FirstOrDefault(p => p.name == name) ?? AddPlayer(players.Count, name);
            }

        }

        public class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();

            public IList<Joystick> Joysticks => joysticks;

            public Keyboard Keyboard { get; } = new Keyboard();

            public void AddJoystick(Joystick joystick) => joysticks.Add(joystick);

            public bool IsJoystickAssigned(Joystick joystick) => players.AllPlayers.Any(p => p.controllers.ContainsController(joystick));

        }

        public class MappingHelper
        {
            readonly List<InputAction> actions = new List<InputAction>();
            readonly List<InputMapCategory> categories = new List<InputMapCategory>();
            readonly List<InputLayout> keyboardLayouts = new List<InputLayout>();
            readonly List<InputLayout> customControllerLayouts = new List<InputLayout>();
            readonly List<XElement> playerMaps = new List<XElement>();

            // The actions of the input configuration, as the Input Manager holds them: Rewired/Actions.xml under the data folder.
            public MappingHelper()
            {
                string file = Path.Combine(UnityEngine.Application.dataPath, "Rewired", "Actions.xml");
                if (!File.Exists(file)) return;
                foreach (XElement a in XDocument.Load(file).Root.Elements("Action"))
                    AddAction((int)a.Attribute("id"), (string)a.Attribute("name"), Enum.Parse<InputActionType>((string)a.Attribute("type")));
                string mapsFile = Path.Combine(UnityEngine.Application.dataPath, "Rewired", "Maps.xml");
                if (!File.Exists(mapsFile)) return;
                XElement maps = XDocument.Load(mapsFile).Root;
                foreach (XElement c in maps.Elements("Category")) AddMapCategory((int)c.Attribute("id"), (string)c.Attribute("name"));
                foreach (XElement l in maps.Elements("KeyboardLayout")) AddKeyboardLayout((int)l.Attribute("id"), (string)l.Attribute("name"));
                foreach (XElement l in maps.Elements("CustomControllerLayout")) AddCustomControllerLayout((int)l.Attribute("id"), (string)l.Attribute("name"));
                playerMaps.AddRange(maps.Elements("Player"));
            }

            // The maps a player starts with, as the Input Manager gives them: keyboard maps bind keys (KeyCode names) to
            // actions; a custom controller named by its tag gets a button for each button action, bound to it (element id = action id).
            internal void LoadMaps(Player player)
            {
                foreach (XElement m in playerMaps.Where(p => (string)p.Attribute("name") == player.name).Elements())
                {
                    bool keyboard = m.Name == "Keyboard";
                    Controller controller = keyboard ? controllers.Keyboard
                        : new CustomController(player.controllers.assigned.OfType<CustomController>().Count(), (string)m.Attribute("tag"), (string)m.Attribute("tag"));
                    player.controllers.AddController(controller, false);
                    var map = new ControllerMap
                    {
                        controllerId = controller.id, controllerType = controller.type, categoryId = GetMapCategoryId((string)m.Attribute("category")),
                        layoutId = keyboard ? GetKeyboardLayoutId((string)m.Attribute("layout")) : GetCustomControllerLayoutId((string)m.Attribute("layout")),
                        enabled = (bool?)m.Attribute("enabled") ?? true
                    };
                    if (keyboard)
                        foreach (XElement k in m.Elements("Key"))
                            map.AllMaps.Add(new ActionElementMap
                            {
                                actionId = (int)k.Attribute("action"), elementIdentifierId = (int)Enum.Parse<UnityEngine.KeyCode>((string)k.Attribute("key")),
                                elementType = ControllerElementType.Button, axisContribution = (float?)k.Attribute("contribution") ?? 1f
                            });
                    else
                        foreach (InputAction a in actions.Where(a => a.type == InputActionType.Button))
                        {
                            controller.AddElement(a.id, a.name, ControllerElementType.Button);
                            map.AllMaps.Add(new ActionElementMap { actionId = a.id, elementIdentifierId = a.id, elementType = ControllerElementType.Button });
                        }
                    player.controllers.maps.AddMap(map);
                }
            }

            internal IEnumerable<string> PlayerNames => playerMaps.Select(p => (string)p.Attribute("name"));

            public IEnumerable<InputAction> Actions => actions;
            public IEnumerable<InputMapCategory> MapCategories => categories;
            public IEnumerable<InputLayout> KeyboardLayouts => keyboardLayouts;
            public IEnumerable<InputLayout> CustomControllerLayouts => customControllerLayouts;

            public InputAction AddAction(int id, string name, InputActionType type, int categoryId = 0)
            {
                var a = new InputAction(id, name, type, categoryId);
                actions.Add(a);
                return a;
            }

            public void AddMapCategory(int id, string name) => categories.Add(new InputMapCategory(id, name));
            public void AddKeyboardLayout(int id, string name) => keyboardLayouts.Add(new InputLayout(id, name));
            public void AddCustomControllerLayout(int id, string name) => customControllerLayouts.Add(new InputLayout(id, name));

            public InputAction GetAction(int id) => actions.FirstOrDefault(a => a.id == id);

            public int GetActionId(string name) => actions.FirstOrDefault(a => a.name == name)?.id ?? -1;

            public string GetActionName(int id) => GetAction(id)?.name;

            public int GetMapCategoryId(string name) => categories.FirstOrDefault(c => c.name == name)?.id ?? -1;

            public int GetKeyboardLayoutId(string name) => keyboardLayouts.FirstOrDefault(l => l.name == name)?.id ?? -1;

            public int GetCustomControllerLayoutId(string name) => customControllerLayouts.FirstOrDefault(l => l.name == name)?.id ?? -1;

        }

        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly ControllerHelper controllers = new ControllerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();

        // The players the configuration lists (Rewired/Maps.xml) are there from the start, as the Input Manager sets them up.
        static ReInput()
        {
            foreach (string name in mapping.PlayerNames) players.AddPlayer(players.allPlayerCount, name);
        }

        // Raised at the start of each input frame so that custom controllers write their element values.
        public static event Action InputSourceUpdateEvent;

        // Ready once a player has been set up.
        public static bool isReady => players.allPlayerCount > 0;

        // Input time in seconds, advanced by Update.
        public static double time { get; private set; }
        public static double deltaTime { get; private set; }

        public static void Update(float frameDeltaTime)
        {
            deltaTime = frameDeltaTime;
            time += frameDeltaTime;
            InputSourceUpdateEvent?.Invoke();
            foreach (Player p in players.AllPlayers) p.Update(time);
        }

    }
}
