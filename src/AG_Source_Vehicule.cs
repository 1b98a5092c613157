/*
 * Drives the default event's volume and pitch from the vehicle's Rigidbody. Each frame it turns
 * velocity into a speed value and eases volume toward a curve of that speed while the ground state
 * matches onAirSound; pitch rises with speed. Death fades the volume out until respawn, and a time
 * scale other than 1 overrides pitch and caps volume.
 */
using UnityEngine;

public class AG_Source_Vehicule : AG_Source {


    public enum VehiculeDirection
    {
        AllDirections,X,Y,Z
    }

    public enum SpeedUsage
    {
        AllDirections,PositiveSpeed,NegativeSpeed
    }

    public VehiculeDirection vehiculeDirection;
    public SpeedUsage speedUsage;

    protected float speed;
    protected Rigidbody vehicle;
	protected VehicleStructure vehicleStruc;

    public string VehicleProperties = "========================";
    public float refPitch = 1;
    public bool usePitch = true;
	public bool onAirSound = false;

    public string hitVehiculeEvent;
    public string hitEnemieEvent;

    public float smoothTime = 0.1f;
	public float smoothTimeRelease = 0.1f;

    /// <summary>
    /// One SmoothDamp velocity is shared by every volume fade, so switching between fades keeps the
    /// current rate.
    /// </summary>
    float dampVelocity;

	bool died = false;
	
	// Use this for initialization
    public override void Start()
    {
		base.Start();

        vehicle = transform.GetComponent<Rigidbody>();
		vehicleStruc = transform.GetComponent<VehicleStructure>();
        sound_manager.setEventPitch(default_event, refPitch);
    }

	public override void OnEnable()
	{
		base.OnEnable();

		VehicleStructure.Died += OnDied;
        VehicleStructure.Respawned += OnRespawned;
    }

	public override void OnDisable()
    {
        base.OnDisable();

		VehicleStructure.Died -= OnDied;
	    VehicleStructure.Respawned -= OnRespawned;
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update();

        if (vehiculeDirection == VehiculeDirection.AllDirections)
        {
            // Example: a velocity of (10, 0, 0) gives 100 / 300 ≈ 0.33 here, but 10 / 100 = 0.1
            // with direction X.
            speed = vehicle.velocity.sqrMagnitude / 300;
        }
        else if (vehiculeDirection == VehiculeDirection.X)
        {
            speed = vehicle.velocity.x / 100;
        }
        else if (vehiculeDirection == VehiculeDirection.Y)
        {
            speed = vehicle.velocity.y / 100;
        }
        else if (vehiculeDirection == VehiculeDirection.Z)
        {
            speed = vehicle.velocity.z / 100;
        }

        // Only the selected sign survives, as a magnitude, and the other sign gives 0; the
        // squared-magnitude case is never negative, so NegativeSpeed with it always yields 0.
        if (speedUsage == SpeedUsage.AllDirections)
        {
            speed = Mathf.Abs(speed);
        }
        else if (speedUsage == SpeedUsage.NegativeSpeed && speed < 0)
        {
            speed = Mathf.Abs(speed);
        }
        else if (speedUsage == SpeedUsage.PositiveSpeed && speed > 0)
        {
            speed = Mathf.Abs(speed);
        }
        else
        {
            speed = 0;
        }

        if (vehicleStruc != null)
        {
			if (died == true)
            {
				volume = Mathf.SmoothDamp(volume, 0, ref dampVelocity, 0.3f);
			}
			else
            {
	        	if((vehicleStruc.IsGround && !onAirSound) || (!vehicleStruc.IsGround && onAirSound))
	            {
	                // Example: a speed of 0.1 gives a target of 0.1^0.4 ≈ 0.40, so small speeds
	                // map to fairly high volume.
	                volume = Mathf.Clamp(Mathf.SmoothDamp(volume, Mathf.Pow(speed, 0.4f), ref dampVelocity, smoothTime), 0, 1);
	            }
	            else
	            {
					volume = Mathf.SmoothDamp(volume, 0, ref dampVelocity, smoothTimeRelease);
				}
			}
        }
        else
        {
            volume = 0;
        }

        if (usePitch == true)
        {
            // Pitch rises at most 0.2 above refPitch.
            sound_manager.setEventPitch(default_event, refPitch + Mathf.Min(speed, 0.2f));
        }

        // When time is slowed or paused, this replaces the speed-based pitch with the time scale
        // and caps volume at it: at 0.5, pitch is 0.5 and volume is at most 0.5.
        if (Time.timeScale != 1.0f)
        {
			sound_manager.setEventPitch(default_event, Time.timeScale);
		    volume = Mathf.Min(volume, Time.timeScale);
        }
	}

	public void OnDied(KillingZone.DeathCase type)
	{
		died = true;
	}

	public void OnRespawned()
	{
		died = false;
	}
	public float getSpeed()
    {
        // Returns the raw squared speed, not the scaled speed field.
        return vehicle.velocity.sqrMagnitude;

    }
}
