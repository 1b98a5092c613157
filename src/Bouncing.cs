/*
 * Keeps a rigidbody bouncing off objects on the mask layers and moving at a steady speed. Solid
 * collisions flip one velocity axis, chosen from the contact normal. Trigger contacts flip one
 * axis, chosen from a BouncingBar's orientation or from the two objects' positions and scales, and
 * only when the body is moving toward the other object. While enabled, CheckSpeed runs on a
 * repeating timer and raises slow, visible motion back to speed 10.
 */
using UnityEngine;

public class Bouncing : MonoBehaviour
{
    public LayerMask mask;
    Rigidbody _rigidBody;
    Renderer _renderer;

	void Awake()
    {
        _rigidBody = rigidbody;
        _renderer = renderer;
    }

    void OnEnable()
    {
        InvokeRepeating("CheckSpeed", 0.1f, 0.4f);
    }

    void OnDisable()
    {
        CancelInvoke("CheckSpeed");
    }

    void OnCollisionEnter(Collision collision)
    {
        if (LayerUtils.IsInLayerMask(collision.collider.gameObject.layer, mask))
        {
            Vector3 normal = collision.contacts[0].normal;
            Vector3 speed = _rigidBody.velocity;
    
            // Flips y when the normal is mostly vertical and x otherwise, as a reflection along the
            // normal would.
            if (Mathf.Abs(normal.x) > Mathf.Abs(normal.y))
            {
                speed.x = -speed.x;
            }
            else
            {
                speed.y = -speed.y;
            }
            _rigidBody.velocity = speed;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (LayerUtils.IsInLayerMask(other.gameObject.layer, mask))
        {
            bool isVertical;
            BouncingBar bouncingBar = other.GetComponent<BouncingBar>();
            if (bouncingBar == null)
            {
                // The x gap loses five times the summed x scales and the y gap loses five times
                // the summed z scales. Example: centres 12 apart in x and 3 in y, with all scales
                // 1, give (2, -7), so isVertical is true.
                Vector3 distance = MathUtilsTR.Abs(other.transform.position - transform.position) - new Vector3(other.transform.localScale.x + transform.localScale.x, other.transform.localScale.z + transform.localScale.z) * 5;
                isVertical = Mathf.Abs(distance.x) < Mathf.Abs(distance.y);
            }
            else
            {
                isVertical = bouncingBar.orientation == BouncingBar.Orientation.Vertical;
            }

            Vector3 speed = _rigidBody.velocity;
            if (isVertical)
            {
                // Flips only when the product is positive, so a body already moving away from the
                // other object is left alone.
                if ((other.transform.position.x - transform.position.x) * speed.x > 0)
                {
                    speed.x = -speed.x;
                }
            }
            else
            {
                if ((other.transform.position.y - transform.position.y) * speed.y > 0)
                {
                    speed.y = -speed.y;
                }
            }
            _rigidBody.velocity = speed;
        }
    }

    void CheckSpeed()
    {
        if (_renderer.enabled)
        {
            // A squared magnitude under 90 means a speed below about 9.49, which is rescaled to
            // exactly 10. Hidden bodies keep their speed.
            if (_rigidBody.velocity.sqrMagnitude < 90)
            {
                if (_rigidBody.velocity.sqrMagnitude != 0) // Avoid dividing by 0
                {
                    _rigidBody.velocity = _rigidBody.velocity.normalized * 10;
                }
            }
        }
    }
}
