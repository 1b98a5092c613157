/*
 * Saves and restores a Rigidbody's linear and angular velocity, mass, kinematic flag and gravity
 * flag.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ResetRigidbody : ResetState 
{
    private Vector3 _velocity;
    private Vector3 _angularVelocity;
    private float _mass;
    private bool _isKinematic;
    private bool _useGravity;

    protected override void Save()
    {
        _velocity = rigidbody.velocity;
        _angularVelocity = rigidbody.angularVelocity;
        _mass = rigidbody.mass;
        _isKinematic = rigidbody.isKinematic;
        _useGravity = rigidbody.useGravity;
    }

    protected override void ResetSt()
    {
        // Velocities are written both before and after restoring isKinematic, because Unity
        // ignores velocity on a kinematic body; this way they land whichever state the body was
        // in.
        if (!rigidbody.isKinematic)
        {
            rigidbody.velocity = _velocity;
            rigidbody.angularVelocity = _angularVelocity;
        }
        rigidbody.isKinematic = _isKinematic;
        if (!rigidbody.isKinematic)
        {
            rigidbody.velocity = _velocity;
            rigidbody.angularVelocity = _angularVelocity;
        }
        rigidbody.mass = _mass;
        rigidbody.useGravity = _useGravity;
    }
}
