/*
 * Counts frames and, every _checkFrequency seconds, compares the average rate with
 * _framerateThreshold. When quality is above Fast and the rate is too low, it pauses and asks to
 * lower quality. Refusing stops all later checks.
 */
using UnityEngine;

public class QualityFramerate : MonoBehaviour {
    public float _framerateThreshold = 30f;
    public float _checkFrequency = 5f;

    private float _framerateAverage;
    private int _tic;
    private bool _dontAskAgain;

    void Start() {
        // A frequency below 1 second turns checking off entirely.
        if (_checkFrequency >= 1f) {
            InvokeRepeating("ProcessAverage", _checkFrequency, _checkFrequency);
        }
    }

    void Update() {
        _tic++;
    }

    void ProcessAverage() {
        // The average is the frame count divided by the period. For example, 120 frames in 5
        // seconds gives 24, which is below the default 30 and triggers the prompt.
        if (!_dontAskAgain && QualityManager.instance.quality > QualityManager.Quality.Fast && _tic / _checkFrequency < _framerateThreshold) {
            GameStateManager.Instance.PauseGame(PauseAccessType.PauseButton);

            ConfirmationPopup.AskConfirmation(
                "ChangeQualityFramerateTitle",
                "ChangeQualityFramerateContent", OnConfirm,
                OnCancel, false);
        }
        _tic = 0;
    }

    void OnConfirm() {
        // Good drops to Medium; any other level drops straight to Fast.
        if (QualityManager.instance.quality == QualityManager.Quality.Good) {
            QualityManager.instance.quality = QualityManager.Quality.Medium;
        } else {
            QualityManager.instance.quality = QualityManager.Quality.Fast;
        }
        GameStateManager.Instance.UnPauseGame(false);
    }
    void OnCancel() {
        _dontAskAgain = true;
        GameStateManager.Instance.UnPauseGame(false);
    }
}
