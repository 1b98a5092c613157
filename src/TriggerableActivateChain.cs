/*
 * On trigger, switches each chain object to the triggered state one by one. An explosion is
 * spawned at each object, tinted with its material colour when it has one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerableActivateChain : Triggerable {

    public Transform[] chainObjects;
    public Transform explosion;
    public Type type;
    public float timeBetweenEach = 0.3f;

    void Awake() {
        subscribeOn = true;
        subscribeOff = false;

        foreach (Transform t in chainObjects) {
            t.gameObject.SetActive(type == Type.UnactivateOnTrigger);
        }
    }

    protected override void OnTriggerOn(Collider collider) {
        StartCoroutine(LaunchChain());
    }

    private IEnumerator LaunchChain() {
        foreach (Transform t in chainObjects) {
            // Null objects, and objects already in the target state, are skipped without a wait.
            if (t != null && t.gameObject.activeSelf != (type == Type.ActivateOnTrigger)) {
                if (explosion != null) {
                    Transform expl = Instantiate(explosion, t.position, explosion.rotation) as Transform;
                    if (t.renderer != null && t.renderer.material != null && t.renderer.material.HasProperty("_Color"))
                        expl.particleSystem.startColor = t.renderer.material.color;
                }
                t.gameObject.SetActive(type == Type.ActivateOnTrigger);
                // Scaling by timeScale keeps the gap constant in real time: at a timeScale of 0.5,
                // 0.15 game seconds last 0.3 real seconds.
                yield return new WaitForSeconds(timeBetweenEach * Time.timeScale);
            }
        }
    }

    public enum Type {
        ActivateOnTrigger, UnactivateOnTrigger
    }
}
