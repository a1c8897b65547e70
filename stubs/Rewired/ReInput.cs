// Stand-in for the Rewired input library, written for this project from the game's calls.
// It is not Rewired: it keeps the few members the game uses and does their work in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    /// <summary>Entry point: players, controllers, configuration, the user data store and controller events.</summary>
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static ConfigHelper configuration { get; } = new ConfigHelper();

        /// <summary>
        /// The store set here, or else the first active Rewired.Data.UserDataStore component in
        /// the scene (the one on the input manager object).
        /// </summary>
        public static Data.UserDataStore userDataStore
        {
            get
            {
                if (InputCore.store == null)
                {
                    InputCore.store = UnityEngine.Object.FindObjectOfType(typeof(Data.UserDataStore)) as Data.UserDataStore;
                }
                return InputCore.store;
            }
            set { InputCore.store = value; }
        }

        /// <summary>Raised when a controller is about to be disconnected, while players still hold it.</summary>
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent
        {
            add { InputCore.preDisconnect += value; }
            remove { InputCore.preDisconnect -= value; }
        }

        public sealed class PlayerHelper
        {
            internal PlayerHelper() { }

            /// <summary>Players 0-3, or the system player by its id; null for any other id.</summary>
            public Player GetPlayer(int playerId)
            {
                InputCore.Ensure();
                if (playerId == Player.SystemId) return InputCore.system;
                return playerId >= 0 && playerId < InputCore.players.Count ? InputCore.players[playerId] : null;
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer = false)
            {
                InputCore.Ensure();
                return includeSystemPlayer ? InputCore.AllPlayers.ToList() : InputCore.players.ToList();
            }

            /// <summary>Players 0-3, without the system player.</summary>
            public IList<Player> Players => GetPlayers(false);

            public Player SystemPlayer => GetPlayer(Player.SystemId);
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }

            /// <summary>Every connected controller: the keyboard, the mouse, then joysticks in connection order.</summary>
            public IEnumerable<Controller> Controllers
            {
                get { InputCore.Ensure(); return InputCore.controllers.ToList(); }
            }

            /// <summary>Whether any player, the system player included, has the controller.</summary>
            public bool IsControllerAssigned(ControllerType controllerType, int controllerId)
            {
                return InputCore.AllPlayers.Any(p => p.controllers.ContainsController(controllerType, controllerId));
            }

            /// <summary>Gives each unassigned joystick to the first of players 0-3 without one.</summary>
            public void AutoAssignJoysticks()
            {
                foreach (Controller c in Controllers)
                {
                    if (c is Joystick j && !IsControllerAssigned(j.type, j.id) && !InputCore.AutoAssign(j)) return;
                }
            }
        }

        public sealed class ConfigHelper
        {
            internal ConfigHelper() { }

            /// <summary>When true, a joystick that connects goes to the first of players 0-3 without one.</summary>
            public bool autoAssignJoysticks
            {
                get => InputCore.autoAssignJoysticks;
                set => InputCore.autoAssignJoysticks = value;
            }
        }
    }
}
