/*
 * Moves this object to the camera director's position whenever the game pauses.
 */
using UnityEngine;

public class TranslateOnPause : MonoBehaviour {
    Transform _transform;
    void Awake()
    {
        _transform = transform;
        GameStateManager.OnPause += HandleGameStateManagerOnPause;
    }

    void OnDestroy()
    {
        // Unsubscribes so that the static event stops calling a destroyed object.
        GameStateManager.OnPause -= HandleGameStateManagerOnPause;
    }

    void HandleGameStateManagerOnPause(PauseAccessType pauseAccessType)
    {
        _transform.position = CameraDirector.Instance.transform.position;
    }
}
