using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen fade: brings the screen cover's alpha to an amount over a time, on scaled or real
/// time, then sends its oncomplete message to its target. Keys as iTween's: amount, time,
/// ignoretimescale, easetype, oncomplete, oncompletetarget. A new fade replaces the running one.
/// </summary>
public class FadeUtils : MonoBehaviour
{
	private static FadeUtils _instance;

	public static FadeUtils instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(FadeUtils)) as FadeUtils;
				if (_instance == null)
				{
					GameObject go = new GameObject("FadeUtils");
					_instance = go.AddComponent<FadeUtils>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Cover of the screen, 0 clear to 1 covered.
	/// </summary>
	public float alpha;

	private bool _isFading;
	public bool isFading
	{
		get { return _isFading; }
	}

	private float _from;
	private float _to;
	private float _time;
	private float _elapsed;
	private float _lastRealTime;
	private bool _ignoreTimeScale;
	private iTween.EaseType _easeType;
	private string _onComplete;
	private GameObject _onCompleteTarget;

	void Awake()
	{
		// The cover stays across level loads, which happen while the screen is faded.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Fades from the current alpha to the amount.
	/// </summary>
	public void FadeTo(Hashtable args)
	{
		Begin(alpha, ToFloat(args["amount"]), args);
	}

	/// <summary>
	/// Jumps to the amount and fades back to the current alpha.
	/// </summary>
	public void FadeFrom(Hashtable args)
	{
		Begin(ToFloat(args["amount"]), alpha, args);
	}

	void Begin(float from, float to, Hashtable args)
	{
		_from = from;
		_to = to;
		_time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		_ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		// iTween's default ease is easeOutExpo.
		_easeType = args.Contains("easetype") ? (iTween.EaseType)args["easetype"] : iTween.EaseType.easeOutExpo;
		_onComplete = args["oncomplete"] as string;
		_onCompleteTarget = args.Contains("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		_elapsed = 0f;
		_lastRealTime = Time.realtimeSinceStartup;
		alpha = from;
		_isFading = true;
		if (_time <= 0f)
		{
			Complete();
		}
	}

	void Update()
	{
		if (!_isFading)
		{
			return;
		}

		float realTime = Time.realtimeSinceStartup;
		_elapsed += _ignoreTimeScale ? realTime - _lastRealTime : Time.deltaTime;
		_lastRealTime = realTime;

		if (_elapsed >= _time)
		{
			Complete();
		}
		else
		{
			alpha = _from + (_to - _from) * Ease(_elapsed / _time);
		}
	}

	void Complete()
	{
		alpha = _to;
		_isFading = false;
		if (!string.IsNullOrEmpty(_onComplete) && _onCompleteTarget != null)
		{
			_onCompleteTarget.SendMessage(_onComplete, SendMessageOptions.DontRequireReceiver);
		}
	}

	float Ease(float t)
	{
		if (_easeType == iTween.EaseType.linear)
		{
			return t;
		}
		return 1f - Mathf.Pow(2f, -10f * t);
	}

	static float ToFloat(object value)
	{
		return System.Convert.ToSingle(value);
	}
}
