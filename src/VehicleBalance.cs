/*
 * Tilts the vehicle in FixedUpdate by pushing its two wheel rigidbodies vertically in opposite
 * directions, each with a force of _rotationForce times _balanceInput. The wheel with the greater
 * x receives the upward push for positive input, whichever of the two it is. Nothing happens when
 * there is no second wheel.
 */
using UnityEngine;

// containes variables, behaviour, methods for rotation of a vehicle
[RequireComponent (typeof (VehicleStructure))]
public class VehicleBalance : MonoBehaviour
{
    // variables
    [System.NonSerialized]
    public float _balanceInput;
    public float _rotationForce;

    // components
    private VehicleStructure _vehicleStructure;

    // refs to unity fcts
    void Start()
    {
        _vehicleStructure = this.GetComponent<VehicleStructure>();
    }

    // update
    void FixedUpdate()
    {
        if (!_vehicleStructure.existWheel2)
        {
            return;
        }

        // For example, with wheel1 at x = 2, wheel2 at x = 0, input 1 and force 10, wheel1 gets
        // +10 up and wheel2 gets 10 down; swap their positions and the roles swap too.
        if (_vehicleStructure._wheel1.transform.position.x > _vehicleStructure._wheel2.transform.position.x)
        {
            _vehicleStructure._wheel1.rigidbody.AddForce(Vector3.up * _rotationForce * _balanceInput);
            _vehicleStructure._wheel2.rigidbody.AddForce(-Vector3.up * _rotationForce * _balanceInput);
        }
        else
        {
            _vehicleStructure._wheel1.rigidbody.AddForce(-Vector3.up * _rotationForce * _balanceInput);
            _vehicleStructure._wheel2.rigidbody.AddForce(Vector3.up * _rotationForce * _balanceInput);
            
        }
    }
}
