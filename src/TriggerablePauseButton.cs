using UnityEngine;

/// <summary>
/// Shows or hides the HUD buttons (PauseButton, GameplayButton) on trigger; shows them back, or
/// hides them back, on exit only if revertAfter.
/// </summary>
public class TriggerablePauseButton : Triggerable {

    public static event System.Action<bool> OnChangeState;

    public Type type;
    public bool revertAfter;

    void Awake() {
        subscribeOn = true;
        subscribeOff = revertAfter;
    }

    protected override void OnTriggerOn(Collider collider) {
        ChangeState(type == Type.ShowOnTrigger);
    }

    protected override void OnTriggerOff(Collider collider) {
        ChangeState(type == Type.HideOnTrigger);
    }

    static void ChangeState(bool show) {
        if (OnChangeState != null) {
            OnChangeState(show);
        }
    }

    public enum Type {
        ShowOnTrigger, HideOnTrigger
    }
}
