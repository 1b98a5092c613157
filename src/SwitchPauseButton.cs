/*
 * Switches the HUD into control mode through HUDManager when the trigger is entered; exits are not
 * subscribed.
 */
using UnityEngine;

public class SwitchPauseButton : Triggerable {
	
    private PauseButton _pauseButton;
    private ControlChangeButton _controlButton;
    private GameObject _pauseButtonGO;
    private GameObject _controlButtonGO;


    void Awake() {
        subscribeOn = true;
        subscribeOff = false;
    }

    protected override void OnTriggerOn(Collider collider) {
		HUDManager.instance.ActivateControlMode();
    }

}
