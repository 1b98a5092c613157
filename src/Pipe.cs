/*
 * Carries the vehicle through a pipe along a chain of corner transforms. Entering through either
 * trigger starts a chain of iTween moves, with gravity off and controls locked. _isMoving ignores
 * further triggers until the last corner restores gravity and normal control.
 */
using UnityEngine;

public class Pipe : MonoBehaviour {
    public Transform[] _corners;
    public TriggerTR triggerIn;
    public TriggerTR triggerOut;
    public float speed;

    private bool _isMoving;
    private bool _movingWayIn;

    void Awake() {
        triggerIn.listenersOn += HandleTriggerInlistenersOn;
        triggerOut.listenersOn += HandleTriggerOutlistenersOn;
    }

    void HandleTriggerOutlistenersOn(Collider collider) {
        if (!_isMoving) {
            VehicleUseGravity(false);
            // Exit-side entry starts at the second-to-last corner.
            iTween.MoveTo(VehicleStructure.Instance.gameObject, iTween.Hash("speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteTween", "oncompletetarget", gameObject, "oncompleteparams", 1, "position", _corners[_corners.Length - 2]));
            _isMoving = true;
            _movingWayIn = false;
            VehicleStructure.Instance.controller.controlMode = VehicleController.ControlMode.Locked;
        }
    }

    void HandleTriggerInlistenersOn(Collider collider) {
        if (!_isMoving) {
            VehicleUseGravity(false);
            iTween.MoveTo(VehicleStructure.Instance.gameObject, iTween.Hash("speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteTween", "oncompletetarget", gameObject, "oncompleteparams", 1, "position", _corners[1]));
            _isMoving = true;
            _movingWayIn = true;
            VehicleStructure.Instance.controller.controlMode = VehicleController.ControlMode.Locked;
        }
    }

    void OnCompleteTween(int index) {
        if (index < _corners.Length - 1) {
            // The tween parameter counts steps, not corners. Going in, it visits corners in order.
            // Going out, it mirrors them. With 4 corners, the out path visits corners 2, 1, 0, and
            // then step 3 finishes the run.
            int nextCorner = _movingWayIn ? index + 1 : _corners.Length - 1 - (index + 1);
            iTween.MoveTo(VehicleStructure.Instance.gameObject, iTween.Hash("speed", speed, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteTween", "oncompletetarget", gameObject, "oncompleteparams", index + 1, "position", _corners[nextCorner]));
        } else {
            VehicleUseGravity(true);
            _isMoving = false;
            VehicleStructure.Instance.controller.controlMode = VehicleController.ControlMode.Normal;
        }
    }

    void VehicleUseGravity(bool useGravity) {
        Rigidbody[] bodies = VehicleStructure.Instance.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody body in bodies) {
            PhysicsUtils.UseGravity(body, useGravity);
        }
    }
}
