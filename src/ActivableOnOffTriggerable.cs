/*
 * Shows this object only while the trigger is occupied, or hides it only then, depending on type.
 */
using UnityEngine;

public class ActivableOnOffTriggerable : Triggerable {

    public Type type;

    protected void Awake() {
        subscribeOn = true;
        subscribeOff = true;
        // Starts in the state opposite to the triggered one, so ActivateOnTrigger begins hidden
        // and UnactivateOnTrigger begins shown.
        this.gameObject.SetActive(type == Type.UnactivateOnTrigger);
    }

    protected override void OnTriggerOn(Collider collider) {
        this.gameObject.SetActive(type == Type.ActivateOnTrigger);
    }

    protected override void OnTriggerOff(Collider collider) {
        this.gameObject.SetActive(type == Type.UnactivateOnTrigger);
    }


    public enum Type {
        ActivateOnTrigger, UnactivateOnTrigger
    }
}
