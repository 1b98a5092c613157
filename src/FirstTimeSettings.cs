/*
 * Waits for save data before deciding. On a first settings run it shows the quality popup, whose
 * confirm raises SettingsReady; otherwise it raises SettingsReady at once. When the data isn't
 * ready yet, OnSaveReady runs later from Savegame.OnSaveDataReady.
 */
using UnityEngine;

public class FirstTimeSettings : MonoBehaviour
{
	[System.Serializable]
	public class iPhoneConfiguration
	{
		public QualityManager.Quality _quality;
	}

    public System.Action SettingsReady;
    public ConfirmationPopup _popup;
	public iPhoneConfiguration[] _iPhones;

    QualityManager.Quality _targetQuality = QualityManager.Quality.Low;
	
    public void CheckSettings()
    {
        if (Savegame.Instance.saveDataReady)
        {
            OnSaveReady();
        }
        else
        {
            Savegame.OnSaveDataReady += OnSaveReady;
        }
    }

    void OnSaveReady()
    {
        if (Settings.instance.FirstSettings)
        {
            _popup.Init("QUALITY_POPUP_TITLE", "QUALITY_WARNING", OnConfirm, null, true);
        }
        else
        {
            if (SettingsReady != null)
            {
                SettingsReady();
            }
        }
    }
	
	/// <summary>
	/// Applies _targetQuality, which starts as Low, before raising SettingsReady.
	/// </summary>
	void OnConfirmQuality ()
    {
		QualityManager.instance.quality = _targetQuality;

        if (SettingsReady != null)
        {
            SettingsReady();
        }
    }
    void OnConfirm ()
    {
        if (SettingsReady != null)
        {
            SettingsReady();
        }
    }
	
	void OnCancelQuality()
	{

	}
}
