/*
 * Switches a target object, either this one or activateOtherObject, to the type's triggered state
 * on entry. It switches back on exit only when unactivateAfter is set; otherwise the switch is
 * one-way.
 */
using UnityEngine;


public class ActivableTriggerable : Triggerable {

    public Type type;
    public bool unactivateAfter;
    public GameObject activateOtherObject;
    private GameObject objectToActivate;

    public bool _dontForceUnactive;

    void Awake() {
        objectToActivate = activateOtherObject != null ? activateOtherObject : this.gameObject;

        subscribeOn = true;
        subscribeOff = unactivateAfter;

        // Set _dontForceUnactive to keep the state authored in the scene instead of starting in
        // the opposite of the triggered state.
        if (!_dontForceUnactive) {
            objectToActivate.SetActive(type == Type.UnactivateOnTrigger);
        }

        var reset = GetComponent<ResetActiveState>();
        if (reset != null) {
            // Init runs only for a ResetActiveState that names this component or names none, and
            // only after the initial state has been applied.
            if( reset._initializer == this || reset._initializer == null){
                reset.Init();
            }
        }
    }

    protected override void OnTriggerOn(Collider collider) {
        objectToActivate.SetActive(type == Type.ActivateOnTrigger);
    }

    protected override void OnTriggerOff(Collider collider) {
        objectToActivate.SetActive(type == Type.UnactivateOnTrigger);
    }

    public enum Type {
        ActivateOnTrigger, UnactivateOnTrigger,
    }
}
