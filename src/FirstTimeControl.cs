using UnityEngine;

/// <summary>
/// Control choice on first run; raises ControlSelected once it is done or skipped.
/// </summary>
public class FirstTimeControl : MonoBehaviour 
{
	public UIEventListener _continueButton;

	public UICheckbox _tilt;														// La case
	public UICheckbox _original;													// On ne peut choisir qu'entre incliner ecran, Original et bouton
	public UICheckbox _button;

	public static event System.Action ControlSelected;								// Envoi le signal qu'on a quitté le menu de sélection

	void Start()
	{		
		// Subscribed once in Start and never removed.
		_continueButton.onClick += OnConfirmControl;
	}
	
	public void OpenControlPanel()													// Appelée quand on veut faire apparaitre le panel des controls
	{
        // Waits for save data, since FirstSettings comes from it.
        if (Savegame.Instance.saveDataReady)
        {
            OnPanelReady();
        }
        else
        {
            Savegame.OnSaveDataReady += OnPanelReady;
        }
	}
	


	void OnPanelReady()
	{
		SocialManager socialManager = SocialManager.instance;
		// Unsubscribes even when called directly, which has no effect then.
		Savegame.OnSaveDataReady -= OnPanelReady;
		
		if (Settings.instance.FirstSettings)
		{
			TweenAlpha.Begin(gameObject, 1, 1);
		}
		else
		{
			// Called without a null check, so ControlSelected must have a listener when the
			// first-run setup is skipped.
			ControlSelected();														// On passe le premier levelsManager si on décide de ne pas faire le set
		}
	}
	

	
	void OnConfirmControl(GameObject sender)										// Si on valide notre selection
	{
		
		GetComponent<UIPanelAlpha>().Start();
		
		
		
		Settings.instance.Save();													// On envoie la sauvegarde
		TweenAlpha.Begin(gameObject, 1, 0);											
		// The one-second delay matches the fade-out above.
		Invoke("SelectControl" , 1);
	}

	void SelectControl()
	{
		if (ControlSelected != null)
			ControlSelected();														// On passe le premier levelsManager si on décide de ne pas faire le set
	}
}
