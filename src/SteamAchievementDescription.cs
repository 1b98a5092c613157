/*
 * Describes one achievement for Unity's social platform by reading its display attributes from
 * Steam stats in the constructor; the properties afterwards only return these cached values.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using static Steamworks;

[System.Serializable]
public class SteamAchievementDescription : IAchievementDescription {
	
	/// <summary>
	/// Only the id, hidden flag and points are serialized by Unity; title and descriptions come
	/// only from the constructor's Steam queries.
	/// </summary>
	[SerializeField]
	private string _id;
	private string _title;
	private Texture2D _image;
	private string _achievedDescription;
	private string _unachievedDescription;
	[SerializeField]
	private bool _hidden;
	[SerializeField]
	private int _points;
	
	public SteamAchievementDescription (string id)
	{
		_id = id;
		_title = ManagedSteam.Steam.Instance.Stats.GetAchievementDisplayAttribute(id, "name");
        // Hidden only when Steam returns exactly "true".
        _hidden = ManagedSteam.Steam.Instance.Stats.GetAchievementDisplayAttribute(id, "hidden") == "true";
		_achievedDescription = ManagedSteam.Steam.Instance.Stats.GetAchievementDisplayAttribute(id, "desc");
		// Both descriptions read the same "desc" attribute, and every description is worth 1
		// point; image is never assigned in this class.
		_unachievedDescription = ManagedSteam.Steam.Instance.Stats.GetAchievementDisplayAttribute(id, "desc");
		_points = 1;
	}
	
	

	public string id {
		get {
			return _id;
		}
		set {
			_id = value;			
		}
	}

	public string title {
		get {
			return _title;
		}
	}

	public Texture2D image {
		get {
			return _image;
		}
	}

	public string achievedDescription {
		get {
			return _achievedDescription;
		}
	}

	public string unachievedDescription {
		get {
			return _unachievedDescription;
		}
	}

	public bool hidden {
		get {
			return _hidden;
		}
	}
	
	public int points {
		get {
			return _points;
		}
	}
}
