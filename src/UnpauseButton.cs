/*
 * Slides the 3D GUI camera back to its in-game local position over half a second, ignoring time
 * scale, and unpauses the game when iTween reports the move complete to this button.
 */
using UnityEngine;

public class UnpauseButton : MonoBehaviour
{
    public BookListCamera guiCamera3D;

    private void OnClick()
    {
        iTween.MoveTo(guiCamera3D.gameObject, iTween.Hash(
            "position", guiCamera3D.positionInGame,
            "ignoretimescale", true,
            "time", .5f,
            "oncomplete", "UnPauseTweenComplete",
            "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.linear,
            "islocal", true));
    }

    void UnPauseTweenComplete()
    {
        GameStateManager.Instance.UnPauseGame(false);
    }
}
