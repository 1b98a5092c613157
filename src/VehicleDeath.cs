/*
 * Watches the vehicle for death conditions, then runs death and respawn. Start subscribes KillMe
 * to KillingZone kill requests and keeps an inactive clone of the whole object as the respawn
 * copy. Each physics step reports a kill through KillingZone.ForceKill when the wheels drift too
 * far apart or a wheel touches a KillingZone-layer collider. KillMe accepts only a null collider
 * or a wheel collider. The first death notifies listeners, disables control, and starts a
 * coroutine that fades the screen, activates the clone, destroys this object and moves the clone
 * to the last checkpoint. After death, wheels touching a zone at a smaller radius explode.
 */
#region using

using UnityEngine;
using System.Collections;
using System;

#endregion

[RequireComponent(typeof(VehicleStructure))]
public class VehicleDeath : MonoBehaviour
{
    #region Structs

    [System.Serializable]
    public class VehiculeDeathTransition
    {
        /// <summary>
        /// Seconds the fade-out and wait last before respawn; the fade-in uses the same duration.
        /// </summary>
        public float _timeBeforeRespawn;
        public bool _breakJoint;
    }

    #endregion

    #region Private variables

    /// <summary>
    /// Cloned in Start, before anything changes, and kept inactive so it runs nothing until
    /// respawn; its own Start then runs on activation and makes the next clone.
    /// </summary>
    private GameObject _vehicleClone;
    private bool _isDead = false;
    private bool _isCrush = false;

    #endregion

    #region Public variables

    public GameObject _exploseParticles;
    public GameObject _separateParticles;
    public VehiculeDeathTransition _exploseDeath;
    public VehiculeDeathTransition _crushDeath;
    private VehicleStructure _structure;
    /// <summary>
    /// Compared against the squared wheel distance, which avoids a square root; for example, a
    /// maximum of 3 gives a threshold of 9.
    /// </summary>
    public float _maximumDistance;
    public float _impulseOnJointBreak = 20;

    #endregion

    #region Events

    public event Action<KillingZone.DeathCase> _deathListeners;
    public event Action _respawnListeners;

    #endregion

    #region Getters and Setters

    public bool IsDead
    {
        get
        {
            return _isDead;
        }
    }

    #endregion

    #region Monobehaviour methods

    void Start()
    {
        KillingZone.killingRequestListeners += KillMe;
        _vehicleClone = Instantiate(gameObject) as GameObject;
        _vehicleClone.name = gameObject.name;
        _vehicleClone.SetActive(false);
        _structure = GetComponent<VehicleStructure>();
    }

    void FixedUpdate()
    {
        if (!_isDead)
        {
            if ((_structure._wheel1.transform.position - _structure._wheel2.transform.position).sqrMagnitude > _maximumDistance * _maximumDistance)
            {
                LumosEvents.Post("TR_D_Separate");
                KillingZone.ForceKill(KillingZone.DeathCase.Separate);
            }
        }
        if (!_isDead)
        {
            // Alive wheels use a 0.4 radius; after death the check below uses 0.25.
            if (CheckCrush(_structure._wheel1, 0.4f))
            {
                LumosEvents.Post("TR_D_Crush");
                KillingZone.ForceKill(_structure._wheel1.collider, KillingZone.DeathCase.Crush);
            }
            if (CheckCrush(_structure._wheel2, 0.4f))
            {
                LumosEvents.Post("TR_D_Crush");
                KillingZone.ForceKill(_structure._wheel2.collider, KillingZone.DeathCase.Crush);
            }
        }
        else
        {
            if (_structure._wheel1 != null && CheckCrush(_structure._wheel1, 0.25f))
            {
                ExploseWheel(_structure._wheel1);
            }
            if (_structure._wheel2 != null && CheckCrush(_structure._wheel2, 0.25f))
            {
                ExploseWheel(_structure._wheel2);
            }
        }
    }

    void ExploseWheel(GameObject wheel)
    {
        if (_exploseParticles != null)
        {
            Instantiate(_exploseParticles, wheel.transform.position, wheel.transform.rotation);
        }
        _structure.ExploseWheels(wheel);
    }

    private bool CheckCrush(GameObject wheel, float radius)
    {
        // The shifted bit builds a mask that contains only the KillingZone layer.
        Collider[] zones = Physics.OverlapSphere(wheel.transform.position, radius, 1 << LayerMask.NameToLayer("KillingZone"));
        foreach (Collider zone in zones)
        {
            // The overlap only finds candidates, so a ray is cast toward the closest point on the
            // zone's bounds and counts only if it hits that zone's collider within the radius.
            Vector3 direction = zone.ClosestPointOnBounds(wheel.transform.position) - wheel.transform.position;
            RaycastHit hit = new RaycastHit();
            if (zone.Raycast(new Ray(wheel.transform.position, direction), out hit, radius))
            {
                return true;
            }
        }
        return false;
    }

    void OnDestroy()
    {
        // The event is static, so without unsubscribing it would keep calling into this destroyed
        // object.
        KillingZone.killingRequestListeners -= KillMe;
    }

    #endregion

    #region Killing method

    /// <summary>
    /// Receives every kill request; a null collider means the whole vehicle, and colliders other
    /// than the two wheels are ignored.
    /// </summary>
    void KillMe(Collider collider, KillingZone.DeathCase type)
    {
        //If collider didn't exist, or was one of the two wheels.
        if (collider == null || (_structure._wheel1 != null && collider == _structure._wheel1.collider) || (_structure._wheel2 != null && _structure._wheel2.collider == collider))
        {
            if (collider != null && type == KillingZone.DeathCase.Explose)
            {
                if (_exploseParticles != null)
                {
                    Instantiate(_exploseParticles, collider.transform.position, collider.transform.rotation);
                }
                _structure.ExploseWheels(collider.gameObject);
            }

            // Done only on the first death: the wheels are detached and pushed apart by equal and
            // opposite impulses along the line between them.
            if (!_isDead && type == KillingZone.DeathCase.Separate && _structure != null)
            {
                _structure.DetachWheels();
                _structure._wheel1.rigidbody.AddForce((_structure._wheel1.transform.position - _structure._wheel2.transform.position).normalized * _impulseOnJointBreak, ForceMode.Impulse);
                _structure._wheel2.rigidbody.AddForce((_structure._wheel2.transform.position - _structure._wheel1.transform.position).normalized * _impulseOnJointBreak, ForceMode.Impulse);
            }
            if (type == KillingZone.DeathCase.Separate && _separateParticles != null)
            {
                Instantiate(_separateParticles, transform.position, transform.rotation);
            }

            // Listeners, deactivation and the respawn coroutine run once, because _isDead is set
            // afterward; later requests can still explode wheels or spawn particles. Crush and
            // Separate use the _crushDeath timing, and other cases use _exploseDeath.
            if (!_isDead)
            {
                if (_deathListeners != null)
                {
                    _deathListeners(type);
                }
                DeactivateVehicle();
                StartCoroutine(WaitForRespawn((type == KillingZone.DeathCase.Crush || type == KillingZone.DeathCase.Separate ? _crushDeath : _exploseDeath)._timeBeforeRespawn));
            }
            _isDead = true;
        }
    }

    /// <summary>
    /// Disables each vehicle behaviour found and moves colliders on the Vehicle layer to
    /// VehicleDead, so the body stops reacting to input.
    /// </summary>
    void DeactivateVehicle()
    {
        VehicleController controller = GetComponent<VehicleController>();
        if (controller != null)
        {
            controller.enabled = false;
        }
        VehicleMotor motor = GetComponent<VehicleMotor>();
        if (motor != null)
        {
            motor.enabled = false;
        }
        VehicleJumper jumper = GetComponent<VehicleJumper>();
        if (jumper != null)
        {
            jumper.enabled = false;
        }
        VehicleBalance balance = GetComponent<VehicleBalance>();
        if (balance != null)
        {
            balance.enabled = false;
        }
        VehicleStructure structure = GetComponent<VehicleStructure>();
        if (structure != null)
        {
            structure.enabled = false;
        }
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            if (LayerMask.NameToLayer("Vehicle") == col.gameObject.layer)
            {
                col.gameObject.layer = LayerMask.NameToLayer("VehicleDead");
            }
        }
    }

    IEnumerator WaitForRespawn(float time)
    {
        // The fade-out and the wait both last the given time, so the screen is dark when the
        // fade-in starts together with the respawn.
        CameraDirector.Instance.FadeOut(Color.black, time);
        yield return new WaitForSeconds(time);
        CameraDirector.Instance.FadeIn(Color.black, time);
        Respawn();
    }

    void Respawn()
    {
        // Listeners run before the clone is activated and this object is destroyed.
        if (_respawnListeners != null)
        {
            _respawnListeners();
        }
        _vehicleClone.SetActive(true);
        Destroy(gameObject);
        // The clone is placed after this object's Destroy call, which in Unity takes effect at the
        // end of the frame.
        CheckPoint.SpawnOnLastCheckPoint(_vehicleClone.transform);
    }

    #endregion
}
