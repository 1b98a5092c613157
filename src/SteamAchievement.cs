/*
 * Holds one achievement's state for Unity's social platform interface, with plain get/set
 * properties and no calls to Steam.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class SteamAchievement : IAchievement {
	
	private string _id;
	private double _percentCompleted;
	private bool _completed;
	private bool _hidden;
	private DateTime _lastReportedDate;

	public string id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public double percentCompleted {
		get {
			return _percentCompleted;
		}
		set {
			_percentCompleted = value;
		}
	}

	public bool completed {
		get {
			return _completed;
		}
		set {
			_completed = value;
		}
	}

	public bool hidden {
		get {
			return _hidden;
		}
		set {
			_hidden = value;
		}
	}

	public System.DateTime lastReportedDate {
		get {
			return _lastReportedDate;
		}
		set {
			_lastReportedDate = value;
		}
	}

	/// <summary>
	/// Marks the achievement completed once percentCompleted is at least 100 and reports true, also
	/// reporting true below 100; an already completed achievement reports false and stays
	/// unchanged.
	/// </summary>
	public void ReportProgress (Action<bool> callback)
	{
		// Complete the achievement progress if we are >= 100
		if (!_completed) {
			if (_percentCompleted >= 100) {
				_completed = true;
			}
			callback(true);
		} else {
			callback(false);
		}
	}
}
