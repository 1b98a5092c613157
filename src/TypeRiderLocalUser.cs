using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Offline player: there is no service to sign in to, so authenticating always succeeds.
/// </summary>
public class TypeRiderLocalUser : SteamUser, ILocalUser {
	
	private IUserProfile[] _friends = new IUserProfile[0];
	private bool _authenticated;
	
	public TypeRiderLocalUser ()
	{
		id = "0";
		userName = "Player";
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
			return false;
		}
	}

	public void Authenticate (System.Action<bool> callback)
	{
		_authenticated = true;
		if (callback != null)
			callback(true);
	}

	public void LoadFriends (System.Action<bool> callback)
	{
		if (callback != null)
			callback(true);
	}
}
