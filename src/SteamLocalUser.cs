/*
 * Represents the signed-in Steam user, reading id, persona name and logged-on state once at
 * construction. Authenticate reports that cached login state, LoadFriends reports success without
 * loading anything, and friends stays null.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using static Steamworks;

public class SteamLocalUser : SteamUser, ILocalUser {
	
	private IUserProfile[] _friends;
	private bool _authenticated;
	private bool _underage;
	
	public SteamLocalUser () 
	{
		// Get current user name
		id = SteamInterface.User.GetSteamID().ToString();
		userName = SteamInterface.Friends.GetPersonaName();
		_authenticated = SteamInterface.User.IsLoggedOn();
	}

	public IUserProfile[] friends {
		get {
			return _friends;
		}
	}

	public bool authenticated {
		get {
			return _authenticated;
		}
	}

	public bool underage {
		get {
			return _underage;
		}
	}

	public void Authenticate (System.Action<bool> callback)
	{
		callback(_authenticated);
	}

	public void LoadFriends (System.Action<bool> callback)
	{
		callback(true);
	}
}
