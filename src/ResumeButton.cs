/*
 * Unpauses the game on click and exposes the most recently awakened instance statically.
 */
using UnityEngine;

public class ResumeButton : MonoBehaviour
{
    public static ResumeButton instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void OnClick()
    {
        GameStateManager.Instance.UnPauseGame(false);
    }
}
