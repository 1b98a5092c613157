/// <summary>
/// Current graphics quality, kept in Settings. A change is saved and told to OnQualityChanged.
/// </summary>
public class QualityManager
{
	/// <summary>
	/// Ascending. AG_AudioEngine skips an event whose EventQuality { Fast, Medium, Good } is
	/// above (int)quality, so Fast, Medium and Good take the same values and Low plays none.
	/// </summary>
	public enum Quality
	{
		Low = -1,
		Fast = 0,
		Medium = 1,
		Good = 2
	}

	public delegate void OnQualityChangedHandler(Quality quality);
	public static event OnQualityChangedHandler OnQualityChanged;

	private static QualityManager _instance;

	public static QualityManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QualityManager();
			}
			return _instance;
		}
	}

	public Quality quality
	{
		get
		{
			return Settings.instance.quality;
		}
		set
		{
			if (Settings.instance.quality == value)
				return;

			Settings.instance.quality = value;
			Settings.instance.Save();
			if (OnQualityChanged != null)
			{
				OnQualityChanged(value);
			}
		}
	}
}
