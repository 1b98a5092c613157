/*
 * Holds one offline achievement's description in private serialized fields and exposes them
 * through the IAchievementDescription properties. Each property returns its field as stored, and
 * only id can also be written from code.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Offline achievement description, filled in the inspector of AchievementManager.
/// </summary>
[System.Serializable]
public class TypeRiderAchievementDescription : IAchievementDescription {
	
	[SerializeField]
	private string _id;
	[SerializeField]
	private string _title;
	[SerializeField]
	private Texture2D _image;
	[SerializeField]
	private string _achievedDescription;
	[SerializeField]
	private string _unachievedDescription;
	[SerializeField]
	private bool _hidden;
	/// <summary>
	/// Worth one point unless the inspector sets another value.
	/// </summary>
	[SerializeField]
	private int _points = 1;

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
