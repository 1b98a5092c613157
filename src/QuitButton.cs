/*
 * Asks for confirmation through a popup and quits the application only after the player confirms.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void OnClick()
    {
        // Display confirm popup
        ConfirmationPopup.AskConfirmation("ASK_QUIT_TITLE", "ASK_QUIT_CONTENT", OnConfirm, null, false);
    }

    void OnConfirm()
    {
        Application.Quit();
    }
}
