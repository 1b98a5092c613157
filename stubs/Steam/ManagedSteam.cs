// Stand-in for the ManagedSteam Steamworks wrapper: a session started by a caller that keeps the user and achievements in memory.
using System.Collections.Generic;
using UnityEngine;

namespace ManagedSteam
{
    public enum OverlayDialog { Achievements }

    public struct SteamID
    {
        public ulong AsUInt64;
        public override string ToString() { return AsUInt64.ToString(); }
    }

    public struct AppsGetCurrentBetaNameResult
    {
        public bool Result;
        public string Name;
    }

    public class Steam
    {
        public static Steam Instance { get; internal set; }
        public Apps Apps { get; } = new Apps();
        public User User { get; }
        public Stats Stats { get; } = new Stats();
        public Friends Friends { get; }

        internal Steam(ulong userId, string userName)
        {
            User = new User { id = new SteamID { AsUInt64 = userId } };
            Friends = new Friends { name = userName };
        }
    }

    public class Apps
    {
        public AppsGetCurrentBetaNameResult GetCurrentBetaName() { return new AppsGetCurrentBetaNameResult { Result = false, Name = "" }; }
    }

    public class User
    {
        internal SteamID id;
        public SteamID GetSteamID() { return id; }
        /// <summary>
        /// Always true here; Steam reports the real logon state.
        /// </summary>
        public bool IsLoggedOn() { return true; }
    }

    public class Friends
    {
        internal string name;
        public string GetPersonaName() { return name; }
        /// <summary>
        /// Only logs; Steam opens the overlay.
        /// </summary>
        public void ActivateGameOverlay(OverlayDialog dialog) { Debug.Log("Steam overlay: " + dialog); }
    }

    public class Stats
    {
        public readonly HashSet<string> achieved = new HashSet<string>();
        public readonly HashSet<string> stored = new HashSet<string>();

        public bool SetAchievement(string id) { achieved.Add(id); return true; }

        public bool GetAchievement(string id, out bool isAchieved)
        {
            isAchieved = achieved.Contains(id);
            return true;
        }

        public bool ClearAchievement(string id) { return achieved.Remove(id); }

        public bool StoreStats()
        {
            stored.Clear();
            stored.UnionWith(achieved);
            return true;
        }

        public string GetAchievementDisplayAttribute(string id, string key)
        {
            // Name gives the id and hidden gives "false"; Steam returns the display name and "0"
            // or "1".
            return key == "name" ? id : key == "hidden" ? "false" : "";
        }
    }
}
