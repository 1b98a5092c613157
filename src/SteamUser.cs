/*
 * Plain user profile for Unity's social interface with settable name and id; isFriend, state and
 * image are never assigned in this class, so they keep their default values.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class SteamUser : IUserProfile {
	private string _userName;
	private string _id;
	private bool _isFriend;
	private UserState _state;
	private Texture2D _image;
	
	public string userName {
		get {
			return _userName;
		}
		set {
			_userName = value;
		}
	}

	public string id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public bool isFriend {
		get {
			return _isFriend;
		}
	}

	public UserState state {
		get {
			return _state;
		}
	}
	
	public Texture2D image {
		get {
			return _image;
		}
	}
}
