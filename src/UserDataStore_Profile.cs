using System.Collections.Generic;

namespace Rewired.Data
{
    /// <summary>
    /// Keeps each profile's control mappings in the profiles file: one tag per profile name and
    /// controller type, holding that type's maps one per line. A profile belongs to a name, not to
    /// a player slot, so whichever player picks the name gets its mappings.
    /// </summary>
    public class UserDataStore_Profile : UserDataStore
    {
        private static readonly ControllerType[] savedTypes = { ControllerType.Keyboard, ControllerType.Joystick };

        /// <summary>
        /// Gives the player the profile's maps for its keyboard and each of its joysticks; a type
        /// the profile never saved goes back to the default maps.
        /// </summary>
        public void LoadPlayer(int playerId, string profileName)
        {
            Player player = ReInput.players.GetPlayer(playerId);

            foreach (ControllerType type in savedTypes)
            {
                string path = GetPath(profileName, type);
                if (!ES2.Exists(path, GameManager.Settings))
                {
                    player.controllers.maps.LoadDefaultMaps(type);
                    continue;
                }

                string[] maps = ES2.Load<string>(path, GameManager.Settings).Split('\n');

                // The keyboard's maps exist whether or not it is assigned; joysticks only have maps
                // while assigned.
                if (type == ControllerType.Keyboard)
                {
                    LoadMaps(player, type, 0, maps);
                }
                else
                {
                    foreach (Controller c in player.controllers.Controllers)
                    {
                        if (c.type == type)
                        {
                            LoadMaps(player, type, c.id, maps);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the player's keyboard maps, and its joystick maps if it has a joystick; otherwise
        /// the profile's saved joystick maps are kept.
        /// </summary>
        public void SavePlayer(int playerId, string profileName)
        {
            Player player = ReInput.players.GetPlayer(playerId);

            foreach (ControllerType type in savedTypes)
            {
                List<string> maps = new List<string>();
                int controllerId = -1;
                foreach (ControllerMap map in player.controllers.maps.GetAllMaps(type))
                {
                    // Only the first controller of the type is saved, so two joysticks don't write
                    // the same maps twice.
                    if (controllerId < 0)
                    {
                        controllerId = map.controllerId;
                    }
                    if (map.controllerId == controllerId)
                    {
                        maps.Add(map.ToJsonString());
                    }
                }

                if (maps.Count > 0)
                {
                    ES2.Save(string.Join("\n", maps), GetPath(profileName, type), GameManager.Settings);
                }
            }
        }

        /// <summary>
        /// Deletes the profile's saved mappings. The player id is not needed, since mappings are
        /// stored by profile name.
        /// </summary>
        public void DeletePlayer(int playerId, string profileName)
        {
            foreach (ControllerType type in savedTypes)
            {
                string path = GetPath(profileName, type);
                if (ES2.Exists(path, GameManager.Settings))
                {
                    ES2.Delete(path);
                }
            }
        }

        private static void LoadMaps(Player player, ControllerType type, int controllerId, string[] maps)
        {
            foreach (string json in maps)
            {
                player.controllers.maps.AddMapFromJson(type, controllerId, json);
            }
        }

        private static string GetPath(string profileName, ControllerType type)
        {
            return GameManager.GetProfilesFilePath() + "?tag=Maps_" + profileName + "_" + type;
        }
    }
}
