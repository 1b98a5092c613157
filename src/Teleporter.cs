/*
 * Teleports objects that enter to _exit after a fade. On entry, a named iTween tween lowers alpha
 * from 1 to 0 over _timeBeforeTeleportation. When it completes, the object is moved and a second
 * tween raises alpha again. Leaving before then cancels the pending move and starts the fade back.
 * _currentObjectsInTeleport holds the targets with a pending move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Teleporter : Triggerable {

    public float _timeBeforeTeleportation;
    public float _timeAfterTeleporation;

    public Transform _entry;
    public Transform _exit;

    private List<GameObject> _currentObjectsInTeleport = new List<GameObject>();
    private Hashtable _hash;

    protected void Awake() {
        subscribeOn = true;
        subscribeOff = true;
    }

    protected override void OnTriggerOn(Collider collider) {
        GameObject teleportThis = null;
        // Every vehicle-layer collider maps to the vehicle root, so the vehicle's several
        // colliders share one pending teleport.
        if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle")) {
            teleportThis = VehicleStructure.Instance.gameObject;
        } else {
            teleportThis = collider.gameObject;
        }

        // Guards against restarting the countdown when another collider of the same target enters.
        if (!_currentObjectsInTeleport.Contains(teleportThis)) {
            var hash = new Hashtable();
            hash["name"] = "teleport";
            hash["time"] = _timeBeforeTeleportation;
            hash["from"] = 1.0f;
            hash["to"] = 0.0f;
            // The tween passes values as objects, hence the cast to float.
            hash["onupdate"] = (System.Action<object>)((newVal) => { OnTweenUpdate((float)newVal, teleportThis); });
            hash["oncomplete"] = (System.Action<object>)((obj) => { OnTeleport(teleportThis); });
            iTween.ValueTo(teleportThis, hash);
            _currentObjectsInTeleport.Add(teleportThis);
        }

        base.OnTriggerOn(collider);
    }

    protected override void OnTriggerOff(Collider collider) {
        GameObject stopTeleport = null;
        if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle")) {
            stopTeleport = VehicleStructure.Instance.gameObject;
        }
        else {
            stopTeleport = collider.gameObject;
        }

        var hash = new Hashtable();
        hash["name"] = "teleportOff";
        hash["time"] = _timeAfterTeleporation;
        hash["from"] = 0.0f;
        hash["to"] = 1.0f;
        hash["onupdate"] = (System.Action<object>)((newVal) => { OnTweenUpdate((float)newVal, stopTeleport); });
        iTween.ValueTo(stopTeleport, hash);

        if (_currentObjectsInTeleport.Contains(stopTeleport)) {
            // Stopping the tween named teleport keeps its oncomplete from firing, so no move
            // happens.
            iTween.StopByName(stopTeleport, "teleport");
            _currentObjectsInTeleport.Remove(stopTeleport);
        }

        base.OnTriggerOn(collider);
    }

    private void OnTeleport(GameObject target) {
        var hash = new Hashtable();
        hash["name"] = "teleportOff";
        hash["time"] = _timeAfterTeleporation;
        hash["from"] = 0.0f;
        hash["to"] = 1.0f;
        hash["onupdate"] = (System.Action<object>)((newVal) => { OnTweenUpdate((float)newVal, target); });
        iTween.ValueTo(target, hash);

        // Moves the camera and the target to _exit, then clears the pending entry so that a later
        // entry can teleport again.
        CameraDirector.Instance.ForcePosition(_exit.position, true);
        target.transform.position = _exit.position;
        _currentObjectsInTeleport.Remove(target);
    }

    private void OnTweenUpdate(float v, GameObject target) {
        // Only vehicle-layer targets change colour; other objects teleport without a visible fade.
        if (target.layer == LayerMask.NameToLayer("Vehicle")) {
            VehicleAspect aspect = VehicleStructure.Instance.aspect;
            if (aspect != null) {
                var c = aspect.VehicleColor;
                c.a = v;
                aspect.VehicleColor = c;
            }
        }
    }
}
