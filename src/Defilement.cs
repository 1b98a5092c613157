/*
 * Loops the texture strip across x. When triggerStop fires, it eases forward by inertia sprites,
 * snaps to a sprite boundary and tests whether it stopped on indexSucceed. Success fires TriggerOn
 * and stops listening for triggerStop. Failure fires TriggerOff, finishes the strip up to 1 and
 * restarts the loop.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class Defilement : TriggerTR {
				 	 	 
	public float speed 		= 1;
	public int inertia 		= 4;
	public int nbSprites 	= 4;
	public float timeStop 	= 1.0f;
	
	public int indexSucceed;
	public TriggerTR triggerStop;
	Material _material;
	
	void Awake()
	{
		_material = renderer.material;
		triggerStop.listenersOn += HandleTriggerStoplistenersOn;
	}
	
	void HandleTriggerStoplistenersOn (Collider collider)
	{
		// Stopping the looping tween first leaves the new tween as the only one writing the
		// offset.
		iTween.Stop(gameObject);
		float from = _material.mainTextureOffset.x;
		// For example, with nbSprites 4, inertia 4 and from 0.3, toRaw is 1.3. Subtracting 1.3 %
		// 0.25 (0.05) gives 1.25, and 1.25 % 1 is 0.25, which matches indexSucceed 1.
		float toRaw = from + inertia / (float)nbSprites;
		float to = toRaw - (toRaw  % (1.0f/nbSprites));
		
		bool ok = to%1.0f == 1.0f/nbSprites * indexSucceed;
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"onupdate", "UpdateOffset", 
			"easetype", iTween.EaseType.easeOutQuad,
			"looptype", iTween.LoopType.none,
			"time", timeStop,
			"oncomplete", ok ? "OnSucceed" : "OnFail"
			));
	}

	// Use this for initialization
	void Start () {
		MainLoop();
	}
	
	void UpdateOffset(float value)
	{
		_material.mainTextureOffset = new Vector2(value, _material.mainTextureOffset.y);
	}
	
	void OnSucceed()
	{
		TriggerOn(null);
		triggerStop.listenersOn -= HandleTriggerStoplistenersOn;
	}
	
	void OnFail()
	{
		TriggerOff(null);
		// After the run to 1, MainLoop starts again from 0, so the strip wraps with no visible
		// jump.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _material.mainTextureOffset.x,
			"to", 1f,
			"onupdate", "UpdateOffset", 
			"easetype", iTween.EaseType.easeInQuad,
			"looptype", iTween.LoopType.none,
			"speed", speed,
			"oncomplete", "MainLoop"
			));
	}
	
	void MainLoop()
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"onupdate", "UpdateOffset", 
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.loop,
			"speed", speed
			));
	}
}
