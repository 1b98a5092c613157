/*
 * Plays sound events in response to vehicle events. OnEnable subscribes handlers to
 * vehicule_structure's instance events and to static events on VehicleStructure and KillingZone,
 * and OnDisable removes them. Each handler plays a configured event name on one of three AG_Source
 * objects and skips it when the name is null or empty. For a collision, the name is picked from
 * the surface type of the hit collider's physics material. The collision must also be fast enough
 * vertically and fall outside a retrigger window that Update closes once impactRetriggerTime has
 * passed.
 */
using UnityEngine;

public class VehicleAudio : MonoBehaviour
{
    public VehicleStructure vehicule_structure;
    
    // SFX SOURCES
    public AG_Source source;
    public AG_Source dieSource;
    public AG_Source impactSource;
    /// <summary>
    /// Seconds after an impact sound during which later impacts stay silent; zero turns the window
    /// off.
    /// </summary>
    public float impactRetriggerTime;
    
    // SFX EVENTS
    public string onJumped;
    public string onJumpedInWater;
    public string onJumpedOutWater;

    /// <summary>
    /// Minimum absolute vertical relative speed a collision needs to make an impact sound.
    /// </summary>
    public float collisionVelocity;
    public string onCollidedAbstract;
    public string onCollidedBouncy;
    public string onCollidedGrass;
    public string onCollidedGravel;
    public string onCollidedGround;
	public string onCollidedIce;
    public string onCollidedInk;
    public string onCollidedMetal_Hard;
	public string onCollidedMetal_Soft;
    public string onCollidedPixel;
    public string onCollidedRock;
    public string onCollidedSand;
    public string onCollidedSnow;
    public string onCollidedWater;
    public string onCollidedWood;
    
    public string onDiedCrush;
    public string onDiedExplode;
    public string onDiedFall;
    public string onDiedSeparate;
    public string onRespawned;
	public string whiteBallDie;
	
    public string onSurfaceChanged;
    public string onZoneEnter;
    public string onZoneExit;

    private AG_Source_Vehicule ag_source_veh;

    // VALUES
    private SurfaceManager.SurfaceType currentSurface = SurfaceManager.SurfaceType.Abstract;
    
    #region inspector behaviour
    public string __OnCollidedOptions_   =  "=====================";
    public string __OnDieOptions_        =  "=====================";
    public string __OtherOptions_        =  "=====================";
	public string __WhiteBallOptions_    =  "=====================";
    #endregion
    
    void OnEnable()
    {
        ag_source_veh = transform.GetComponent<AG_Source_Vehicule>();
        vehicule_structure.Jumped            += OnJumped;
        vehicule_structure.JumpedInWater     += OnJumpedInWater;
        vehicule_structure.JumpedOutWater    += OnJumpedOutWater;
        vehicule_structure.Collided          += OnCollided;
        // These are static events on the class, not on vehicule_structure, as is
        // killingRequestListeners below.
        VehicleStructure.Died                += OnDied;
        VehicleStructure.Respawned           += OnRespawned;
        vehicule_structure.SurfaceChanged    += OnSurfaceChanged;
        vehicule_structure.ZoneEnter         += OnZoneEnter;
        vehicule_structure.ZoneExit          += OnZoneExit;
		KillingZone.killingRequestListeners  += WhiteBallDie;//track death of the White Ball ( sorta triggers a bunch of deathcase ... )
		
    }

    
    /// <summary>
    /// Must mirror OnEnable: a static event keeps a reference to this component until the handler
    /// is removed.
    /// </summary>
    public void OnDisable()
    {
        vehicule_structure.Jumped -=            OnJumped;
        vehicule_structure.JumpedInWater -=     OnJumpedInWater;
        vehicule_structure.JumpedOutWater -=    OnJumpedOutWater;
        vehicule_structure.Collided -=          OnCollided;
        VehicleStructure.Died -=                OnDied;
        VehicleStructure.Respawned -=           OnRespawned;
        vehicule_structure.SurfaceChanged -=    OnSurfaceChanged;
        vehicule_structure.ZoneEnter -=         OnZoneEnter;
        vehicule_structure.ZoneExit -=          OnZoneExit;
		KillingZone.killingRequestListeners -=  WhiteBallDie;
    }
    
    // EVENTS RECEPTION
    public void OnJumped(int jump_count)
    {
        // jump_count is ignored, so every jump plays the same event.
        if (string.IsNullOrEmpty(this.onJumped))
        {
            return;
        }

        source.play_audio_event(this.onJumped);
    }

    public void OnJumpedInWater()
    {
        if (string.IsNullOrEmpty(this.onJumpedInWater))
        {
            return;
        }

        source.play_audio_event(this.onJumpedInWater);
    }

    public void OnJumpedOutWater()
    {
        if (string.IsNullOrEmpty(this.onJumpedOutWater))
        {
            return;
        }

        source.play_audio_event(this.onJumpedOutWater);
    }


    /// <summary>
    /// Time.time of the last collision that passed the filters; Update compares against it to end
    /// the retrigger window.
    /// </summary>
    private float lastTriggerTime;
    protected bool isInReleaseMode = false;
    public void OnCollided(Collision collision)
    {
        // With collisionVelocity 3, a relative velocity y of -2 stays silent (2 < 3), while -5
        // goes on.
        if (Mathf.Abs(collision.relativeVelocity.y) < this.collisionVelocity)
        {
            return;
        }

        if (isInReleaseMode)
        {
            return;
        }

        // The surface is stored before the impactSource check, so surface tracking continues even
        // without an impact source.
        this.currentSurface = SurfaceManager.Instance.GetSurfaceType(collision.collider.material);
		
		
        if(this.impactSource == null)
        {
            return;
        }

        // Each surface plays its own event. A surface with an empty name plays nothing, yet the
        // code after the switch still opens the retrigger window.
        switch(this.currentSurface)
        {
        	case SurfaceManager.SurfaceType.Abstract:
			    if (!string.IsNullOrEmpty(this.onCollidedAbstract))
			    {
			        this.impactSource.play_audio_event(this.onCollidedAbstract);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Bouncy:
			    if (!string.IsNullOrEmpty(this.onCollidedBouncy))
			    {
			        this.impactSource.play_audio_event(this.onCollidedBouncy);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Grass:
			    if (!string.IsNullOrEmpty(this.onCollidedGrass))
			    {
			        this.impactSource.play_audio_event(this.onCollidedGrass);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Gravel:
			    if (!string.IsNullOrEmpty(this.onCollidedGravel))
			    {
			        this.impactSource.play_audio_event(this.onCollidedGravel);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Ground:
			    if (!string.IsNullOrEmpty(this.onCollidedGround))
			    {
			        this.impactSource.play_audio_event(this.onCollidedGround);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Ice:
			    if (!string.IsNullOrEmpty(this.onCollidedIce))
			    {
			        this.impactSource.play_audio_event(this.onCollidedIce);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Ink:
			    if (!string.IsNullOrEmpty(this.onCollidedInk))
			    {
			        this.impactSource.play_audio_event(this.onCollidedInk);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Metal_Hard:
			    if (!string.IsNullOrEmpty(this.onCollidedMetal_Hard))
			    {
			        this.impactSource.play_audio_event(this.onCollidedMetal_Hard);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Metal_Soft:
			    if (!string.IsNullOrEmpty(this.onCollidedMetal_Soft))
			    {
			        this.impactSource.play_audio_event(this.onCollidedMetal_Soft);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Pixel:
			    if (!string.IsNullOrEmpty(this.onCollidedPixel))
			    {
			        this.impactSource.play_audio_event(this.onCollidedPixel);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Rock:
			    if (!string.IsNullOrEmpty(this.onCollidedRock))
			    {
			        this.impactSource.play_audio_event(this.onCollidedRock);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Sand:
			    if (!string.IsNullOrEmpty(this.onCollidedSand))
			    {
			        this.impactSource.play_audio_event(this.onCollidedSand);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Snow:
			    if (!string.IsNullOrEmpty(this.onCollidedSnow))
			    {
			        this.impactSource.play_audio_event(this.onCollidedSnow);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Water:
			    if (!string.IsNullOrEmpty(this.onCollidedWater))
			    {
			        this.impactSource.play_audio_event(this.onCollidedWater);
			    }
			    break;
			
        	case SurfaceManager.SurfaceType.Wood:
			    if (!string.IsNullOrEmpty(this.onCollidedWood))
			    {
			        this.impactSource.play_audio_event(this.onCollidedWood);
			    }
			    break;
		}
		
        this.lastTriggerTime = Time.time;
		
        // With impactRetriggerTime 0.2 and an impact at t = 10, impacts stay silent until Update
        // sees Time.time - 10 > 0.2. With 0, release mode is never entered.
        if (this.impactRetriggerTime != 0) 
        {
            this.isInReleaseMode = true;
        }
    }

    public void OnDied(KillingZone.DeathCase type)
    {
        // Without dieSource, no death sound plays. The switch has no default, so death cases
        // outside these four are silent.
        if(this.dieSource == null)
        {
            return;
        }

        switch(type)
        {
            case KillingZone.DeathCase.Crush:
                if (!string.IsNullOrEmpty(this.onDiedCrush))
                {
                    this.dieSource.play_audio_event(this.onDiedCrush);
                }
                break;
            case KillingZone.DeathCase.Explose:
                if (!string.IsNullOrEmpty(this.onDiedExplode))
                {
                    this.dieSource.play_audio_event(this.onDiedExplode);
                }
                break;
            case KillingZone.DeathCase.Fall:
                if (!string.IsNullOrEmpty(this.onDiedFall))
                {
                    this.dieSource.play_audio_event(this.onDiedFall);
                }
                break;
            case KillingZone.DeathCase.Separate:
                if (!string.IsNullOrEmpty(this.onDiedSeparate))
                {
                    this.dieSource.play_audio_event(this.onDiedSeparate);
                }
                break;
        }
    }
	
	public void WhiteBallDie(Collider coll, KillingZone.DeathCase deathCase)
	{
		if(string.IsNullOrEmpty(this.whiteBallDie) || coll == null)
		{
			return;
		}
		
		// Only a collider named Troisieme, ignoring case, plays the sound, and it uses the main
		// source rather than dieSource.
		if( coll.name.Equals( "Troisieme", System.StringComparison.OrdinalIgnoreCase ) )
		{
		    this.source.play_audio_event(this.whiteBallDie);
			
			Debug.Log("##### SND: played whiteBallDie"	               
			        +". Collider: "+coll.name
	                +". Deathcase: "+deathCase+" received at time: "+ Time.realtimeSinceStartup+" frame:"+Time.frameCount);
		}
	}
	
    public void OnRespawned()
    {
        // The respawn sound shares dieSource with the death sounds.
        if(this.dieSource != null && !string.IsNullOrEmpty(this.onRespawned))
        {
            this.dieSource.play_audio_event(this.onRespawned);
        }
    }

    /// <summary>
    /// Virtual; an override that does not call this base method leaves release mode on for good
    /// after the first impact.
    /// </summary>
    public virtual void Update()
    {
        if(this.isInReleaseMode && Time.time - lastTriggerTime > this.impactRetriggerTime)
        {
            this.isInReleaseMode = false;
        }
    }

    /// <summary>
    /// OnCollided overwrites currentSurface with the hit collider's surface before choosing a
    /// sound.
    /// </summary>
    public void OnSurfaceChanged(SurfaceManager.SurfaceType surface)
    {
        if (surface == this.currentSurface)
        {
            return;
        }

        this.currentSurface = surface;
    }

    public void OnZoneEnter(SurfaceManager.ZoneType zone)
    {
        
    }

    public void OnZoneExit(SurfaceManager.ZoneType zone)
    {
        
    }
}
