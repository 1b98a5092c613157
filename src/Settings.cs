using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// The player's settings, kept in the XML "settings" file: music and sound levels (AudioManager's
/// own are not serialized, so they are copied here on save and given back on load), quality,
/// language, control mode, resolution and full screen. Loaded on first access and applied then.
/// </summary>
[XmlRoot("Settings")]
public class Settings
{
	[XmlIgnore] public static readonly string SETTINGS_FILE = "settings";

	private static Settings _instance;

	[XmlIgnore] public AudioManager audioManager = new AudioManager();

	public float musicLevel = 1.0f;
	public float soundLevel = 1.0f;
	public QualityManager.Quality quality = QualityManager.Quality.Good;
	public LanguageManager.Language language = LanguageManager.Language.English;
	public InputManager.InputMode _inputMode = InputManager.InputMode.Keyboard;
	public int resolutionWidth;
	public int resolutionHeight;
	public bool fullScreen;

	/// <summary>
	/// True for the whole run that started without a settings file; the file itself always says
	/// false, so the next start is not a first one.
	/// </summary>
	public bool FirstSettings = true;

	public static Settings instance
	{
		get
		{
			if (_instance == null)
			{
				Load();
			}
			return _instance;
		}
	}

	static Settings()
	{
		FullScreenScript.ResolutionChanged += OnResolutionChanged;
	}

	static void OnResolutionChanged()
	{
		instance.Save();
	}

	static void Load()
	{
		try
		{
			_instance = SerializationUtils.LoadXML<Settings>(SETTINGS_FILE);
		}
		catch (Exception e)
		{
			Debug.Log("Settings:" + e.Message);
			_instance = new Settings();
		}
		_instance.Apply();
	}

	/// <summary>
	/// The levels reach the buses only when the audio engine is already there; otherwise its
	/// first level change sends them.
	/// </summary>
	void Apply()
	{
		audioManager._musicLevel = musicLevel;
		audioManager._soundLevel = soundLevel;
		if (GameObject.FindGameObjectsWithTag("SND_AlwaysLoaded").Length > 0)
		{
			audioManager.UpdateAllVolumeFactors(AGp_Bus.GainType.GlobalUserGain);
		}

		Localization.instance.currentLanguage = language.ToString();

		if (resolutionWidth > 0 && resolutionHeight > 0)
		{
			Screen.SetResolution(resolutionWidth, resolutionHeight, fullScreen);
		}
	}

	public void OnInputModeChanged(InputManager.InputMode mode)
	{
		_inputMode = mode;
		Save();
	}

	public void Save()
	{
		musicLevel = audioManager.musicLevel;
		soundLevel = audioManager.soundLevel;
		resolutionWidth = Screen.width;
		resolutionHeight = Screen.height;
		fullScreen = Screen.fullScreen;

		bool firstSettings = FirstSettings;
		FirstSettings = false;
		SerializationUtils.SaveXML<Settings>(SETTINGS_FILE, this);
		FirstSettings = firstSettings;
	}

	/// <summary>
	/// Deletes the file; the next access loads the defaults and applies them.
	/// </summary>
	public void Reboot()
	{
		SerializationUtils.DeleteFile(SETTINGS_FILE);
		_instance = null;
	}
}
