/*
 * Passes the direction and jump input fields to the vehicle components each LateUpdate. Jump is
 * compared with the previous frame's value: a press calls Jump once, holding calls
 * MaintainsJump(true), and the release frame calls MaintainsJump(false).
 */
using UnityEngine;
using System.Collections;

public class TroisiemeController : MonoBehaviour
{
    // variables
    private VehicleMotor _motor;
    private VehicleJumper _jumper;
    private VehicleBalance _balance;

    public float direction = 0;
    public bool jump = false;
    private bool _lastJump = false;

    // code references
    void Start()
    {
        _motor = this.GetComponent<VehicleMotor>();
        _jumper = this.GetComponent<VehicleJumper>();
        _balance = this.GetComponent<VehicleBalance>();
    }
    
    void LateUpdate()
    {
        
        // set movment
        _motor._movingDirection = direction;

        // start jumping
        if (jump && _lastJump == false)
        {
            // Runs on the rising edge only; the following frames with the button still held take
            // the MaintainsJump branch.
            _jumper.Jump(false, true);
        }
            // continue jumping
        else if (jump && _lastJump)
        {
            _jumper.MaintainsJump(true);
        }
            // pause jump
        else if (jump == false && _lastJump)
        {
            _jumper.MaintainsJump(false);
        }

        // save last input trigger 
        _lastJump = jump;
    }

    public void Reinit()
    {
        jump = false;
        direction = 0;
    }

    /// <summary>
    /// Simulates holding jump. LateUpdate starts the jump, then maintains it every frame until the
    /// coroutine clears the flag, and the next LateUpdate sends MaintainsJump(false).
    /// </summary>
    public void JumpForSeconds(float time)
    {
        this.jump = true;
        StartCoroutine(StopJumpingAfterSeconds(time));
    }

    IEnumerator StopJumpingAfterSeconds(float time)
    {
        yield return new WaitForSeconds(time);
        this.jump = false;
    }
}
