/*
 * Each frame, adds ratio times the change in a linked object's local Euler angles to this object's
 * own rotation.
 */
using UnityEngine;

public class RotationLink : MonoBehaviour
{
    public Transform linkedObject;
    public float ratio;

    private Vector3 _prevRot;

    void Awake()
    {
        _prevRot = linkedObject.transform.localRotation.eulerAngles;
    }

    void Update()
    {
        Vector3 newRot = linkedObject.transform.localRotation.eulerAngles;
        Vector3 delta = newRot - _prevRot;

        // Euler angles wrap at 360, so a jump over 180 is read as crossing the wrap: going from
        // 350 to 10 gives -340, corrected to +20.
        if (Mathf.Abs(delta.x) > 180)
        {
            delta.x += 360 * ((newRot.x < _prevRot.x) ? 1 : -1);
        }
        if (Mathf.Abs(delta.y) > 180)
        {
            delta.y += 360 * ((newRot.y < _prevRot.y) ? 1 : -1);
        }
        if (Mathf.Abs(delta.z) > 180)
        {
            delta.z += 360 * ((newRot.z < _prevRot.z) ? 1 : -1);
        }
        _prevRot = linkedObject.transform.localRotation.eulerAngles;

        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + delta * ratio);
    }
}
