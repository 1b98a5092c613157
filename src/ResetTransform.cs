/*
 * Saves world position and rotation plus local scale, and restores them on reset.
 */
using UnityEngine;
using ExtensionMethods;

[RequireComponent(typeof(Transform))]
public class ResetTransform : ResetState 
{
    private Vector3 _position;
    private Quaternion _rotation;
    private Vector3 _scale;

    public bool stopTweens = true;

    protected override void Save()
    {
        _position = transform.position;
        _rotation = transform.rotation;
        _scale = transform.localScale;
    }

    protected override void ResetSt()
    {
        // Stopping the object's iTweens first keeps a running tween from moving it away from the
        // restored values.
        if (stopTweens)
        {
            iTween.Stop(gameObject);
        }
        transform.position = _position;
        transform.rotation = _rotation;
        transform.localScale = _scale;
    }
}
