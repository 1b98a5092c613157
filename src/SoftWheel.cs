/*
 * Makes a wheel's RageSpline outline look soft by squashing its points. Start caches the rest
 * shape and subscribes squash animations to the vehicle's jump events and to collisions reported
 * by the parent's ContactInformation. TransformBodies writes a deformed shape into the spline and
 * sets _meshChanged, so that frame's LateUpdate keeps it. Without that flag, LateUpdate restores
 * the rest shape; in both cases it refreshes the mesh and clears the flag. After a death, Update
 * also raycasts along each rest point so the outline flattens against nearby colliders.
 * SoftAnimation starts a new animation only while none is running.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RageSpline))]
public class SoftWheel : MonoBehaviour
{
    private RageSpline _spline;

    /// <summary>
    /// Rest-shape spline points in local space, read once in Start. Nothing writes them afterwards,
    /// so every deformation is computed from the undeformed outline.
    /// </summary>
    private Vector3[] _positions;
    
    public VehicleStructure vehicle;

    /// <summary>
    /// Set by TransformBodies and cleared at the end of LateUpdate. While it is true, LateUpdate
    /// leaves the deformed points in place instead of writing the rest shape back.
    /// </summary>
    private bool _meshChanged = false;

    private bool _lockAnimation = false;

    public bool _updateEachFrame = false;

    public float _jumpAnimationDuration = 0.25f;

    public float _collisionAnimationDuration = 0.5f;

    public float _minDeformationOnCollision = 0.05f;
    
    void Start()
    {
        this._spline = this.GetComponent<RageSpline>();
        this._positions = new Vector3[this._spline.GetPointCount()];

        for(int i = 0; i < this._positions.Length; ++i)
        {
            this._positions[i] = this._spline.GetPosition(i);
        }

        // Captured by the jump handler below, so that a plain jump squashes the wheel only while
        // this wheel reports it is grounded.
        ContactInformation wheelInformation = this.transform.parent.GetComponent<ContactInformation>();
        if(vehicle != null)
        {
            // Every jump-related event pushes the shape down by 0.15 over _jumpAnimationDuration;
            // the in-water and out-of-water jumps do not check grounding.
            vehicle.Jumped += delegate(int x) {if(wheelInformation._isGrounded) SoftAnimation(_jumpAnimationDuration, Vector3.down * 0.15f);};
            vehicle.JumpedInWater += delegate() {SoftAnimation(_jumpAnimationDuration, Vector3.down*0.15f);};
            vehicle.JumpedOutWater += delegate() {SoftAnimation(_jumpAnimationDuration, Vector3.down*0.15f);};
            
            VehicleStructure.Died += OnDied;
        }

        if(wheelInformation != null)
        {
            wheelInformation.CollisionEnter += delegate(Collision collision) 
            {
                // The squash strength is the contact normal dotted with the relative velocity,
                // times 0.01, capped at 0.5. For example, normal (0,1,0) with velocity (0,20,0)
                // gives 0.2, which is above the default 0.05 threshold and so animates; a velocity
                // of 80 gives 0.8, which is capped to 0.5.
                float force = Mathf.Min(.5f, Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity) * 0.01f);
                if(force > _minDeformationOnCollision)
                {
                    // The push points away from the contact normal and is flattened to the XY
                    // plane, then normalized, so only force sets its length.
                    Vector3 collisionBody = -collision.contacts[0].normal;
                    collisionBody.z = 0;
                    collisionBody.Normalize();
                    SoftAnimation(_collisionAnimationDuration, collisionBody * force);
                }
            };
        }
    }
    
    void OnDestroy()
    {
        VehicleStructure.Died -= OnDied;
    }

    void OnDied(KillingZone.DeathCase type)
    {
        _updateEachFrame = true;
    }

    void Update()
    {
        if(_updateEachFrame)
        {
            Vector3 push = Vector3.zero;
            int numberHit = 0;

            for(int i = 0; i < this._positions.Length; i++)
            {
                RaycastHit hit = new RaycastHit();
                // A ray is cast from the wheel centre along each rest point's world direction, as
                // long as that point's local distance. Triggers are ignored.
                if(Physics.Raycast(this.transform.position, this.transform.localToWorldMatrix.MultiplyVector(this._positions[i]), out hit, this._positions[i].magnitude) && !hit.collider.isTrigger)
                {
                    // Adds hit point minus outline point, a vector pointing back from the rest
                    // point to the surface. It is averaged over the hits below.
                    push -= this.transform.localToWorldMatrix.MultiplyPoint(this._positions[i]) - hit.point;
                    ++numberHit;
                }
            }

            if(numberHit > 0)
            {
                push /= numberHit;
                // A deformation already written by an animation this frame takes precedence over
                // the contact push.
                if(!_meshChanged)
                    TransformBodies(push);
            }
        }
    }

    void LateUpdate()
    {
        if(!_meshChanged)
        {
            for(int i = 0; i < this._positions.Length; i++)
            {
                _spline.SetPoint(i, this._positions[i]);
            }
        }
        this._spline.RefreshMesh();
        _meshChanged = false;
    }

    public void TransformBodies(Vector3 push)
    {
        // With a zero push nothing is written, so LateUpdate restores the rest shape; this also
        // avoids building a rotation from a zero vector.
        if(push == Vector3.zero)
            return;

        // Stretches the shape across the push and shrinks it along the push, and flattens Z. A
        // push length of 0.2 gives a scale of (1.2, 0.8, 0).
        Matrix4x4 scaleMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f + push.magnitude, 1.0f - push.magnitude, 0.0f));
        // Rotates local up onto -push, on top of the object's rotation, so the squash axis follows
        // the push direction.
        Matrix4x4 transfoMatrix = Matrix4x4.TRS(Vector3.zero, this.transform.rotation * Quaternion.FromToRotation(Vector3.up, -push), Vector3.one);

        for(int i = 0; i < this._positions.Length; i++)
        {
            // Each point is offset by half the push (converted to local space), rotated into the
            // push frame and squashed. The next line rotates it back.
            Vector3 newPos = scaleMatrix.MultiplyPoint(transfoMatrix.MultiplyPoint(this._positions[i] + this.transform.worldToLocalMatrix.MultiplyVector(push * 0.5f)));
            newPos = transfoMatrix.inverse.MultiplyPoint(newPos);

            _spline.SetPoint(i, newPos);
        }
        
        _meshChanged = true;
    }

    public void SoftAnimation(float time, Vector3 push)
    {
        if(!_lockAnimation)
        {
            _lockAnimation = true;
            StartCoroutine(SoftAnimationCoroutine(time, push));
        }
    }

    private IEnumerator SoftAnimationCoroutine(float time, Vector3 push)
    {
        // Follows a triangle profile: the push ramps from zero to full over the first half of time
        // and back to zero over the second half. With time 0.25, an elapsed time of 0.0625 gives
        // half the push, and an elapsed time of 0.1875 gives 1 - 0.0625/0.125, also half.
        float startTime = Time.timeSinceLevelLoad;
        float currentTime = startTime;
        
        while(currentTime - startTime < time)
        {
            if(currentTime - startTime < time * 0.5f)
            {
                TransformBodies(push * (currentTime - startTime) / (time * 0.5f));
            }
            else
            {
                TransformBodies(push * (1.0f - (currentTime - (startTime + time * 0.5f)) / (time * 0.5f)));
            }
            yield return new WaitForEndOfFrame();
            currentTime = Time.timeSinceLevelLoad;
        }

        // After the loop no deformation is written, so the next LateUpdate restores the rest
        // shape, and a new animation can start.
        _lockAnimation = false;
    }
}
