/*
 * Enables or disables one component, rather than a whole object, when the trigger is entered. It
 * reverts the component on exit only when unactivateAfter is set.
 */
using UnityEngine;

public class ComponentEnableTriggerable : Triggerable {

    public Type type;
    public bool unactivateAfter;
    public MonoBehaviour componentToEnable;

    void Awake() {
        subscribeOn = true;
        subscribeOff = unactivateAfter;

        // componentToEnable must be assigned, or this throws; the component starts in the opposite
        // of its triggered state.
        componentToEnable.enabled = type == Type.DisableOnTrigger;
    }

    protected override void OnTriggerOn(Collider collider) {
        componentToEnable.enabled = type == Type.EnableOnTrigger;
    }

    protected override void OnTriggerOff(Collider collider) {
        componentToEnable.enabled = type == Type.DisableOnTrigger;
    }

    public enum Type {
        EnableOnTrigger, DisableOnTrigger
    }
}
