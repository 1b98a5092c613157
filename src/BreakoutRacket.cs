/*
 * Redirects a rigidbody on the mask layers that enters this trigger. It forces the velocity
 * upward, bends it sideways by where it hit, clamps the angle and restores the speed it had before
 * the hit.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class BreakoutRacket : MonoBehaviour
{
    public LayerMask layerMask;
    public float angleMax = 70;
    public float deviantForce = 7;
    
    void OnTriggerEnter(Collider other)
    {
        if (LayerUtils.IsInLayerMask(other.gameObject.layer, layerMask))
        {
            Rigidbody bouncingRigidbody = other.rigidbody;
            if (bouncingRigidbody == null)
            {
                return;
            }
            Vector3 speed = bouncingRigidbody.velocity;
            float speedMagnitude = speed.magnitude;
            speed.y = Mathf.Abs(speed.y);
            // Adds the hit offset from the racket centre, divided by the x scale and multiplied by
            // deviantForce. Example: offset 0.5, scale 1 and force 7 add 3.5 to x.
            speed.x += (other.transform.position.x - transform.position.x) / transform.localScale.x * deviantForce;

            float actualSpeedMagnitude = speed.magnitude;

            // angleMax is in degrees and limits the deflection on either side.
            float actualAngle = Mathf.Asin(speed.x / actualSpeedMagnitude) * Mathf.Rad2Deg;
            if (Mathf.Abs(actualAngle) > angleMax)
            {
                speed.x = (speed.x > 0 ? 1 : -1) * actualSpeedMagnitude * Mathf.Sin(angleMax * Mathf.Deg2Rad);
                speed.y = actualSpeedMagnitude * Mathf.Cos(angleMax * Mathf.Deg2Rad);
            }

            // Only the direction changes. Example: incoming (0,-10) becomes (3.5,10), with a
            // length of about 10.59 and an angle of about 19°, which is scaled back to about
            // (3.30,9.44), length 10.
            speed.x = (speed.x * speedMagnitude / actualSpeedMagnitude);
            speed.y = (speed.y * speedMagnitude / actualSpeedMagnitude);
            bouncingRigidbody.velocity = speed;
        }
    }
}
