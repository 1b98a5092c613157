/*
 * Makes an object drift randomly in the XY plane around a reference point, with a spring-like pull
 * back and quadratic drag. The reference is the start position, or the midpoint between it and
 * VehicleStructure while vehicleMagnet is set. unlocked and vehicleMagnet together select one of
 * four force values. Movement runs only while a camera sees the object.
 */
using UnityEngine;

public class RandomMoving : MonoBehaviour
{
    public float sizeBox = 1;
    public float forceWhenLockedAndFollowing = 1.0f;
    public float forceWhenLockedAndNotFollowing = 1.0f;
    public float forceWhenUnlockedAndFollowing = 2.0f;
    public float forceWhenUnlockedAndNotFollowing = 2.0f;
    public float drag = 1.0f;

    private Vector3 _initialPosition;
    private Vector3 _accel;
    private Vector3 _speed;
    private Transform _transform;
    private bool _vehicleMagnet;

    public bool unlocked { get; set; }
    public bool vehicleMagnet
    {
        set
        {
            _vehicleMagnet = value;
        }
    }

    void Awake()
    {
        _transform = transform;
        _initialPosition = _transform.position;
    }

    void FixedUpdate()
    {
        float force = _vehicleMagnet ? ((unlocked) ? forceWhenUnlockedAndFollowing : forceWhenLockedAndFollowing) : ((unlocked) ? forceWhenUnlockedAndNotFollowing : forceWhenLockedAndNotFollowing);
        Vector3 currentPosition = _transform.position;
        Vector3 refPosition = (_vehicleMagnet) ? (_initialPosition + (VehicleStructure.Instance).transform.position) / 2 : _initialPosition;
        // The pull grows with distance from the reference: with force 1 and sizeBox 1, being 2
        // units to the right gives pullX = -2, so the X bounds become -3 and -1 and push back.
        float pullX = -(currentPosition.x - refPosition.x) * force / sizeBox;
        float pullY = -(currentPosition.y - refPosition.y) * force / sizeBox;
        _accel = MathUtilsTR.RandomRange(new Vector3(pullX - force, pullY - force), new Vector3(pullX + force, pullY + force));

        _speed += _accel * Time.fixedDeltaTime;
        // Drag scales with speed squared and acts against the direction of motion.
        _speed -= _speed.sqrMagnitude * drag * _speed.normalized * Time.fixedDeltaTime*67;
        _transform.position += _speed * Time.fixedDeltaTime;
    }

    /// <summary>
    /// Toggling enabled on visibility stops FixedUpdate while the object is off screen.
    /// </summary>
    void OnBecameVisible()
    {
        enabled = true;
    }

    void OnBecameInvisible()
    {
        enabled = false;
    }
}
