/// <summary>
/// Current language, kept in Settings; setting it switches the localization to that language's
/// name and saves it.
/// </summary>
public class LanguageManager
{
	public enum Language
	{
		French,
		English,
		German,
		Italian,
		Spanish
	}

	private static LanguageManager _instance;

	public static LanguageManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LanguageManager();
			}
			return _instance;
		}
	}

	public Language language
	{
		get
		{
			return Settings.instance.language;
		}
		set
		{
			Settings.instance.language = value;
			Localization.instance.currentLanguage = value.ToString();
			Settings.instance.Save();
		}
	}
}
