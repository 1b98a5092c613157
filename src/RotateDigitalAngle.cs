/*
 * Rotates in discrete steps like a ticking hand, using real time so it keeps going when timeScale
 * is zero.
 */
using UnityEngine;

public class RotateDigitalAngle : MonoBehaviour
{
    public int _count = 12;
    public float _timeToRotate = 8;
    public Vector3 _axis = Vector3.forward;

    private float _lastTime;

    void OnEnable()
    {
        _lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // With 12 steps over 8 s it turns -30 degrees about every 0.67 s; _count must not be zero.
        // OnEnable restarts the interval.
        if (Time.realtimeSinceStartup - _lastTime > _timeToRotate / _count)
        {
            transform.Rotate(_axis, -360f / _count);
            _lastTime = Time.realtimeSinceStartup;
        }
    }
}
