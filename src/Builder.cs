/*
 * Spawns copies of objectToBuild at this transform while enabled. Each spawn gets velocityToApply
 * when it has a rigidbody and plays the optional source event. With zero randomness it spawns at
 * once and then every delay seconds; otherwise a coroutine waits a random time between spawns.
 * Disabling stops both paths.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class Builder : MonoBehaviour
{
    public float randomness = 0;
    public float delay = 1;
    public GameObject objectToBuild;
    public Vector3 velocityToApply = Vector3.zero;
    public AG_Source ag_source;
    public bool startAutomatically = true;

    void OnEnable()
    {
        if (startAutomatically)
        {
            StartBuilding();
        }
    }
    
    void OnDisable()
    {
        StopBuilding();
    }

    /// <summary>
    /// Calling this twice without StopBuilding runs two schedules side by side.
    /// </summary>
    public void StartBuilding()
    {
        if (randomness == 0)
        {
            InvokeRepeating("Build", 0, delay);
        }
        else
        {
            StartCoroutine(BuildRandom());
        }
    }

    public void StopBuilding()
    {
        // Cancels the InvokeRepeating path and stops a running BuildRandom coroutine.
        CancelInvoke("Build");
        StopAllCoroutines();
    }

    void Build()
    {
        GameObject built = Instantiate(objectToBuild, transform.position, transform.rotation) as GameObject;
        if (built.rigidbody != null)
        {
            built.rigidbody.velocity = velocityToApply;
        }
        if (ag_source != null)
        {
            ag_source.play_source_event();
        }
    }

    IEnumerator BuildRandom()
    {
        while (true)
        {
            Build();

            // The first build happens before any wait. Example: delay 1 and randomness 0.3 give
            // waits between 0.7 and 1.3 seconds.
            float repeatTime = Random.Range(delay - randomness, delay + randomness);
            yield return new WaitForSeconds(repeatTime);
        }
    }
}
