// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Rewired
{
    /// <summary>
    /// One player: the controllers assigned to it and its maps. Actions are read through the
    /// enabled maps of the assigned controllers.
    /// </summary>
    public sealed class Player
    {
        public const int SystemId = 9999999;

        public int id { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
            if (id != SystemId) controllers.maps.AddDefaults(ControllerType.Keyboard, 0);
        }

        public bool GetButton(string actionName) => Button(actionName, true);

        public bool GetButtonDown(string actionName) => Button(actionName, true) && !Button(actionName, false);

        /// <summary>The binding with the largest magnitude: an axis as it stands, a key or button as -1 or +1 by its pole.</summary>
        public float GetAxis(string actionName)
        {
            float best = 0f;
            foreach ((Controller c, ActionElementMap m) in Bindings(actionName))
            {
                float v = m.Value(c, true);
                if (System.Math.Abs(v) > System.Math.Abs(best)) best = v;
            }
            return best;
        }

        /// <summary>True on the frame any button bound to any action goes down.</summary>
        public bool GetAnyButtonDown()
        {
            return Bindings(null).Any(b => b.map.elementType == ControllerElementType.Button
                && b.controller.Value(b.map.elementIdentifierName, true) > 0.5f
                && b.controller.Value(b.map.elementIdentifierName, false) <= 0.5f);
        }

        bool Button(string actionName, bool now)
        {
            return Bindings(actionName).Any(b => b.map.Value(b.controller, now) > 0.5f);
        }

        IEnumerable<(Controller controller, ActionElementMap map)> Bindings(string actionName)
        {
            foreach (Controller c in controllers.list)
            {
                if (controllers.assignedFrame[c] == InputCore.frame) continue;
                foreach (ControllerMap map in controllers.maps.list)
                {
                    if (!map.enabled || map.controllerType != c.type || map.controllerId != c.id) continue;
                    foreach (ActionElementMap m in map.elements)
                    {
                        if (actionName == null || m.actionName == actionName) yield return (c, m);
                    }
                }
            }
        }

        /// <summary>The controllers assigned to a player.</summary>
        public sealed class ControllerHelper
        {
            readonly Player player;
            internal readonly List<Controller> list = new List<Controller>();
            internal readonly Dictionary<Controller, int> assignedFrame = new Dictionary<Controller, int>();

            public MapHelper maps { get; }

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public bool hasKeyboard
            {
                get => list.Contains(InputCore.keyboard);
                set { if (value) AddController(InputCore.keyboard, false); else RemoveController(InputCore.keyboard); }
            }

            public bool hasMouse
            {
                get => list.Contains(InputCore.mouse);
                set { if (value) AddController(InputCore.mouse, false); else RemoveController(InputCore.mouse); }
            }

            public int joystickCount => list.Count(c => c.type == ControllerType.Joystick);

            /// <summary>Keyboard first, then mouse, then joysticks in the order they were assigned.</summary>
            public IEnumerable<Controller> Controllers => list.OrderBy(c => (int)c.type).ToList();

            /// <summary>
            /// Assigns a connected controller; its default maps are loaded if the player has none
            /// for it. Its input reaches the player's actions from the next frame on.
            /// </summary>
            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || !controller.connected)
                {
                    UnityEngine.Debug.LogError("Rewired: cannot assign a missing or disconnected controller.");
                    return;
                }
                if (removeFromOtherPlayers)
                {
                    foreach (Player p in InputCore.AllPlayers)
                    {
                        if (p != player) p.controllers.RemoveController(controller);
                    }
                }
                if (list.Contains(controller)) return;
                list.Add(controller);
                assignedFrame[controller] = InputCore.frame;
                if (player.id != SystemId && !maps.list.Any(m => m.Is(controller.type, controller.id)))
                {
                    maps.AddDefaults(controller.type, controller.id);
                }
            }

            /// <summary>Unassigns a controller; a joystick's maps go with it, the keyboard's stay.</summary>
            public void RemoveController(Controller controller)
            {
                if (controller == null || !list.Remove(controller)) return;
                assignedFrame.Remove(controller);
                if (controller.type == ControllerType.Joystick) maps.list.RemoveAll(m => m.Is(controller.type, controller.id));
            }

            public void ClearAllControllers()
            {
                foreach (Controller c in list.ToArray()) RemoveController(c);
            }

            public bool ContainsController(ControllerType controllerType, int controllerId)
            {
                return list.Any(c => c.type == controllerType && c.id == controllerId);
            }

            /// <summary>The assigned controller used most recently, or the first assigned one if none was used.</summary>
            public Controller GetLastActiveController()
            {
                return Controllers.OrderByDescending(c => c.lastActive).FirstOrDefault();
            }

            public Controller GetLastActiveController(ControllerType controllerType)
            {
                return Controllers.Where(c => c.type == controllerType).OrderByDescending(c => c.lastActive).FirstOrDefault();
            }

            /// <summary>
            /// A player's maps, one per controller, category and layout. Enabling or disabling a
            /// category also decides the state of that category's maps created later.
            /// </summary>
            public sealed class MapHelper
            {
                readonly Player player;
                internal readonly List<ControllerMap> list = new List<ControllerMap>();
                readonly Dictionary<string, bool> categoryEnabled = new Dictionary<string, bool>();

                internal MapHelper(Player player)
                {
                    this.player = player;
                }

                public void SetMapsEnabled(bool state, string categoryName)
                {
                    categoryEnabled[categoryName] = state;
                    foreach (ControllerMap m in list)
                    {
                        if (m.categoryName == categoryName) m.enabled = state;
                    }
                }

                public ControllerMap GetMap(Controller controller, string categoryName, string layoutName)
                {
                    if (controller == null) return null;
                    return list.FirstOrDefault(m => m.Is(controller.type, controller.id)
                        && m.categoryName == categoryName && m.layoutName == layoutName);
                }

                public IEnumerable<ControllerMap> GetAllMaps(ControllerType controllerType)
                {
                    return list.Where(m => m.controllerType == controllerType).ToList();
                }

                /// <summary>Puts back the default maps of every controller of that type the player has.</summary>
                public void LoadDefaultMaps(ControllerType controllerType)
                {
                    List<int> ids = player.controllers.list.Where(c => c.type == controllerType).Select(c => c.id).ToList();
                    if (controllerType == ControllerType.Keyboard && player.id != SystemId && !ids.Contains(0)) ids.Add(0);
                    list.RemoveAll(m => m.controllerType == controllerType);
                    foreach (int i in ids) AddDefaults(controllerType, i);
                }

                /// <summary>Adds a map written by ControllerMap.ToJsonString, replacing the one of the same category and layout.</summary>
                public bool AddMapFromJson(ControllerType controllerType, int controllerId, string json)
                {
                    MapData data = JsonSerializer.Deserialize<MapData>(json, InputCore.Json);
                    if (data == null) return false;
                    ControllerMap map = new ControllerMap(controllerType, controllerId, data);
                    int i = list.FindIndex(m => m.Is(controllerType, controllerId)
                        && m.categoryName == map.categoryName && m.layoutName == map.layoutName);
                    map.enabled = i >= 0 ? list[i].enabled : Enabled(data);
                    if (i >= 0) list[i] = map; else list.Add(map);
                    return true;
                }

                internal void AddDefaults(ControllerType controllerType, int controllerId)
                {
                    foreach (MapData d in InputCore.Defaults)
                    {
                        if (d.controllerType != controllerType.ToString()) continue;
                        list.Add(new ControllerMap(controllerType, controllerId, d) { enabled = Enabled(d) });
                    }
                }

                bool Enabled(MapData d) => categoryEnabled.TryGetValue(d.category, out bool e) ? e : d.enabled;
            }
        }
    }
}
