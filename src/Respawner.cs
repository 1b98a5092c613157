/*
 * Hidden object that, when triggered, explodes if visible and then respawns at its starting point
 * after a delay. It blinks before becoming visible again and receives velocityToApply. It also
 * listens to ResetState's reset event to hide itself, cancel a pending respawn and zero its
 * velocity.
 */
using UnityEngine;
using System.Collections;
using System;
using ExtensionMethods;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Renderer))]
public class Respawner : Triggerable 
{
    public float respawnDelay = 1.0f;
    public int nbBlinkings = 4;
    public float timeBlinking = 0.2f;
    public Transform explosion;
    public Vector3 velocityToApply;

    private Vector3 _origPos;
    private Transform _transform;
    private Renderer _renderer;
    private Rigidbody _rigidbody;

    void Awake()
    {
        subscribeOn = true;
        subscribeOff = false;

        _transform = transform;
        _renderer = renderer;
        _rigidbody = rigidbody;

        _origPos = _transform.position;
        _renderer.enabled = false;

        ResetState.resetRequest += new ResetState.EventHandler(ResetSt);
    }

    void OnDestroy()
    {
        ResetState.resetRequest -= new ResetState.EventHandler(ResetSt);
    }

    void ResetSt()
    {
        _renderer.enabled = false;
        // Stopping by name works because OnTriggerOn starts the coroutine by name.
        StopCoroutine("WaitAndRespawn");
        _rigidbody.velocity = Vector3.zero;
    }

    protected override void OnTriggerOn(Collider collider)
    {
        if (_renderer.enabled)
        {
            _renderer.enabled = false;
            // Spawned at the current position with the explosion prefab's own rotation.
            Instantiate(explosion, _transform.position, explosion.rotation);
        }

        StartCoroutine("WaitAndRespawn");
    }

    IEnumerator WaitAndRespawn()
    {
        yield return new WaitForSeconds(respawnDelay);
        _rigidbody.velocity = Vector3.zero;
        _transform.position = _origPos;
        // Each blink is half timeBlinking on and half off: 4 blinks of 0.2 s add 0.8 s after the 1
        // s delay.
        for (int i = 0; i < nbBlinkings; i++)
        {
            _renderer.enabled = true;
            yield return new WaitForSeconds(timeBlinking / 2);
            _renderer.enabled = false;
            yield return new WaitForSeconds(timeBlinking / 2);
        }
        _renderer.enabled = true;
        _rigidbody.velocity = velocityToApply;
    }
}
