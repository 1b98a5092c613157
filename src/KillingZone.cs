/*
 * Marks a kill area. Each entry posts a numbered death event and asks every listener of a static
 * event to kill the collider with this zone's death case. Static ForceKill raises the same request
 * from other code, with or without a collider.
 */
using UnityEngine;

public class KillingZone : Triggerable {
	
	/// <summary>
	/// Shared by all zones and kept across scene loads; three unnumbered zones get 0, 1 and 2, in
	/// the order their Awake runs.
	/// </summary>
	private static int countZoneId = 0;
	
	private int _countDeaths;
	
	public int zoneId = -1;
	
	public DeathCase _type;
	
	void Awake() {
	    if(zoneId == -1){
			zoneId = countZoneId;
			countZoneId++;
		}
		subscribeOn = true;
        subscribeOff = false;
	}
	
	public delegate void KillingRequest(Collider collider, DeathCase type);
	
	public static event KillingRequest killingRequestListeners;

	protected override void OnTriggerOn(Collider collider) {
		// The count is posted before it is incremented, so the first death in zone 4 posts
		// TR_Death_4 with 0.
		LumosEvents.Post("TR_Death_"+zoneId, _countDeaths);
		_countDeaths++;
		if(killingRequestListeners != null){
			killingRequestListeners(collider, _type);
		}
	}

	public static void ForceKill(DeathCase type = DeathCase.Immediate){
		if(killingRequestListeners != null){
			killingRequestListeners(null, type);
		}
	}

	public static void ForceKill(Collider collider, DeathCase type = DeathCase.Immediate){
		if(killingRequestListeners != null){
			killingRequestListeners(collider, type);
		}
	}

	void OnDrawGizmos(){
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
		// Draws an icon for each trigger until the first box or sphere collider is found; that
		// shape is drawn, then the loop stops.
		foreach(TriggerTR t in triggers){
			Gizmos.matrix = t.transform.localToWorldMatrix;
			Gizmos.DrawIcon(t.transform.position, "KillingIcon.png");
			BoxCollider box = t.collider as BoxCollider;
			if(box != null){
				Gizmos.DrawCube(box.center, box.size);
				break;
			}
			
			SphereCollider sphere = t.collider as SphereCollider;
			if(sphere != null){
				Gizmos.DrawSphere(sphere.center, sphere.radius);
				break;
			}
		}
		
	}
	
	public enum DeathCase{
		Immediate,
		Fall,
		Explose,
		Crush,
		Separate,
		NotDead
	}
}
