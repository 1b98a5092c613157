/*
 * Starts or stops this object's particle system when the trigger is entered, according to
 * playOnEnter. It also saves whether the system is playing and restores that state on reset.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticlesTriggerable : Triggerable {
    private bool particlesIsPlaying;
    public bool playOnEnter = true;

    void Awake() {
        subscribeOn = true;
        subscribeOff = true;
    }

    protected override void OnTriggerOn(Collider collider) {
        if (playOnEnter) {
            particleSystem.Play();
        }
        else {
            particleSystem.Stop();
        }

        base.OnTriggerOn(collider);

    }

    protected override void OnTriggerOff(Collider collider) {
        base.OnTriggerOff(collider);
    }

    protected override void ResetSt() {
        // Restores the playing state captured by the last Save, then runs the base reset.
        if (particlesIsPlaying) {
            particleSystem.Play();
        }
        else {
            particleSystem.Stop();
        }

        base.ResetSt();
    }

    protected override void Save() {
        particlesIsPlaying = particleSystem.isPlaying;
        base.Save();
    }

}
