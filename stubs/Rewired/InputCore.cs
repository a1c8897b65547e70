// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Rewired
{
    /// <summary>
    /// The stand-in's whole state: connected controllers, players 0-3 and the system player,
    /// the default maps, listening mappers. Built on first use, advanced at the start of every
    /// engine frame, thrown away when the engine resets.
    /// </summary>
    internal static class InputCore
    {
        internal const int PlayerCount = 4;
        internal static List<Controller> controllers;
        internal static Controller keyboard, mouse;
        internal static List<Player> players;
        internal static Player system;
        internal static readonly List<InputMapper> mappers = new List<InputMapper>();
        internal static int frame, nextJoystickId, nextJoystickNumber = 1;
        internal static bool autoAssignJoysticks = true;
        internal static Rewired.Data.UserDataStore store;
        internal static Action<ControllerStatusChangedEventArgs> preDisconnect;
        static List<MapData> defaults;

        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        static InputCore()
        {
            UnityEngine.Engine.BeforeFrame += BeforeFrame;
            UnityEngine.Engine.Reset += Clear;
        }

        internal static float Now => UnityEngine.Time.realtimeSinceStartup;

        internal static IEnumerable<Player> AllPlayers
        {
            get { Ensure(); return players.Append(system); }
        }

        /// <summary>Builds the initial state: keyboard and mouse (on player 0), no joystick.</summary>
        internal static void Ensure()
        {
            if (players != null) return;
            keyboard = new Keyboard();
            mouse = new Mouse();
            controllers = new List<Controller> { keyboard, mouse };
            system = new Player(Player.SystemId);
            List<Player> list = new List<Player>();
            for (int i = 0; i < PlayerCount; i++) list.Add(new Player(i));
            list[0].controllers.AddController(keyboard, false);
            list[0].controllers.AddController(mouse, false);
            players = list;
        }

        static void Clear()
        {
            players = null;
            controllers = null;
            keyboard = mouse = null;
            system = null;
            store = null;
            preDisconnect = null;
            foreach (InputMapper m in mappers) m.listening = false;
            mappers.Clear();
            frame = 0;
            nextJoystickId = 0;
            nextJoystickNumber = 1;
            autoAssignJoysticks = true;
        }

        /// <summary>Moves every controller to its next frame's state, then lets the mappers listen.</summary>
        static void BeforeFrame()
        {
            if (players == null) return;
            frame++;
            foreach (Controller c in controllers) c.Advance(frame);
            foreach (InputMapper m in mappers.ToArray()) m.Poll();
        }

        internal static Controller Find(ControllerType type, int id)
        {
            Ensure();
            return controllers.FirstOrDefault(c => c.type == type && c.id == id);
        }

        /// <summary>Gives the joystick to the first of players 0-3 that has none.</summary>
        internal static bool AutoAssign(Joystick j)
        {
            Player p = players.FirstOrDefault(x => x.controllers.joystickCount == 0);
            if (p == null) return false;
            p.controllers.AddController(j, false);
            return true;
        }

        /// <summary>Calls a game handler the way the engine does: an exception is logged, not thrown.</summary>
        internal static void Raise(Action call)
        {
            try { call(); }
            catch (Exception e) { UnityEngine.Engine.ReportException(e); }
        }

        /// <summary>The default maps of Resources/RewiredMaps.json, read once.</summary>
        internal static List<MapData> Defaults
        {
            get
            {
                if (defaults != null) return defaults;
                string path = Path.Combine(AppContext.BaseDirectory, "Resources", "RewiredMaps.json");
                if (!File.Exists(path)) throw new FileNotFoundException("Rewired default maps not found", path);
                MapFile file = JsonSerializer.Deserialize<MapFile>(File.ReadAllText(path), Json);
                foreach (MapData d in file.maps)
                {
                    ControllerType type = Enum.Parse<ControllerType>(d.controllerType, true);
                    d.controllerType = type.ToString();
                    foreach (BindingData b in d.bindings)
                    {
                        string e = Controller.Canonical(type, b.element, out _);
                        b.element = e ?? throw new InvalidDataException("RewiredMaps.json: no element " + b.element + " on " + type);
                    }
                }
                return defaults = file.maps;
            }
        }
    }

    /// <summary>The default maps file: a list of maps.</summary>
    internal class MapFile
    {
        public List<MapData> maps = new List<MapData>();
    }

    /// <summary>One map as stored in the defaults file and in saved profiles.</summary>
    internal class MapData
    {
        public string controllerType;
        public string category = "Default";
        public string layout = "Default";
        public bool enabled = true;
        public List<BindingData> bindings = new List<BindingData>();
    }

    /// <summary>One element bound to an action; pole "Negative" makes a button push an axis action down.</summary>
    internal class BindingData
    {
        public string action;
        public string element;
        public string pole;
    }
}
