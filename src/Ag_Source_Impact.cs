/*
 * Drives an AG_Source's volume from collision strength. An accepted impact computes a target level
 * from relative speed and plays the default event. Each frame, volume eases toward that target,
 * which changes only on the next accepted impact.
 */
using UnityEngine;

public class Ag_Source_Impact : AG_Source
{

	float dampVelocity = 0f;
	public float collisionVolume = 0f;
	public float collisionRetriggerTime = 0f;
	private float lastImpactTime = 0f;

	public string ImpactOptions="======================";
	public float smoothTime=0.4f;
    public float collisionSpeedFactor=1f;
	public float collisionExpFactor=1f;


	
	public override void Update()
	{
		base.Update();
		volume = Mathf.SmoothDamp(volume, collisionVolume, ref dampVelocity, smoothTime);
	}

	public void OnCollisionEnter (Collision collision)
    {		
    
        if(!onlyOnceHasBeenTriggered){
            
            if (triggerOnlyOnce){
                onlyOnceHasBeenTriggered = true;
            }

        	// Release mode blocks replays and ends once more than collisionRetriggerTime has
        	// passed. With 0.5, an impact at 1.0 s plays, one at 1.3 s is ignored, and one at 1.6
        	// s plays.
        	if ((collisionRetriggerTime == 0.0f || isInReleaseMode) && Time.time - lastImpactTime > collisionRetriggerTime) {
		        isInReleaseMode = false;
				logEvent(LogLevel.Verbose, "Exit sleeping mode for source impact" + name);
        	}

	        if (!isInReleaseMode) {
	        
	            lastImpactTime = Time.time;
	            isInReleaseMode = true;
  				logEvent(LogLevel.Verbose,"AG_PHYSICS play event: "+default_event);
      			 
				collisionVolume = Mathf.Clamp((collisionSpeedFactor *collision.relativeVelocity.magnitude), 0, 1);
				//compression non lineaire
				collisionVolume=Mathf.Pow(collisionVolume,collisionExpFactor);
				
				volume = Mathf.SmoothDamp(volume, collisionVolume, ref dampVelocity, smoothTime);
				
				play_source_event();
			}
	    }
	}
}
