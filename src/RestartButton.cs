/*
 * Outside the VALLEY chapter this forces an immediate death to restart the level; in every chapter
 * it unpauses the game.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour
{
    private void OnClick()
    {
        if (LevelsManager.Instance.CurrentChapter._name != "VALLEY")
        {
            LumosEvents.Post("TR_Restart");
            KillingZone.ForceKill(KillingZone.DeathCase.Immediate);
        }
        GameStateManager.Instance.UnPauseGame(false);
    }
}
