// Stand-in for the Steamworks component: holds the Steam session (SteamInterface), null unless a caller starts it.
using ManagedSteam;
using UnityEngine;

public class Steamworks : MonoBehaviour
{
    public static Steam SteamInterface { get; private set; }

    // The component holds the session for the whole run, so its object outlives scene loads.
    void Awake() { DontDestroyOnLoad(gameObject); }

    public static Steam StartSteam(ulong userId = 76561197960287930UL, string userName = "Player")
    {
        SteamInterface = Steam.Instance = new Steam(userId, userName);
        return SteamInterface;
    }

    public static void StopSteam()
    {
        SteamInterface = Steam.Instance = null;
    }
}
