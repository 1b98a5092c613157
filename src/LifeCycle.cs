/*
 * Periodically resets an object to its starting state. Every _lifeCycle seconds, the coroutine
 * moves the object back to the position it had in Start and, if it has a rigidbody, restores the
 * velocity and angular velocity captured at that time.
 */
using UnityEngine;
using System.Collections;

public class LifeCycle : MonoBehaviour
{
    public float _lifeCycle = 0f;

    IEnumerator Start()
    {
        Vector3 startPosition = transform.position;
        Vector3 startVelocity = Vector3.zero;
        Vector3 startAngularVelocity = Vector3.zero;

        if(rigidbody != null)
        {
            startVelocity = rigidbody.velocity;
            startAngularVelocity = rigidbody.angularVelocity;
        }

        while(true)
        {
            yield return new WaitForSeconds(_lifeCycle);
            transform.position = startPosition;

            if (rigidbody != null)
            {
                rigidbody.velocity = startVelocity;
                rigidbody.angularVelocity = startAngularVelocity;
            }
        }
    }
}
