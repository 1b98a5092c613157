/*
 * A collectible star that, when touched by anything with a Collecter on itself or an ancestor,
 * shrinks, turns off its physics and follows that collecter with a jittering offset. After delay
 * seconds it reports its number to the collecter, rises 4 units, shrinks to nothing and destroys
 * itself. If the collecter is gone or any killing request fires first, it springs back to where it
 * started and gets its physics back.
 */
using UnityEngine;

public class Asterisk : MonoBehaviour
{
	/// The speed of the asterisk movement, when is being tracked by the magnet
	public float speed = 1.0f;
	public float scaleDivideWhenCaught = 1.0f;
	
	/// Number of the asterisk (1-3).
	public int number;
	
	public float delay = 3.0f;
	
	bool caught = false;
	Collecter collecter;
	
	Vector3 originalPosition;
	
	public Vector3 offset;
	public Vector3 offsetRange;
	
	Vector3 targetOffset;

	private float timeCaught;

	public AG_Source ag_source;

	//--------------------------------------------------------
	// MONOBEHAVIOUR METHODS
	//--------------------------------------------------------
	public void Start()
	{
		originalPosition = transform.position;
	}

	public void FixedUpdate()
	{
		if(caught)
		{
			if (collecter != null)
			{
				// This runs every physics step, so the star keeps easing toward a target that
				// moves with the collecter.
				iTween.MoveUpdate(gameObject, collecter.transform.position + targetOffset, 4.0F);
				targetOffset += MathUtilsTR.RandomRange(-speed, speed);
				// Example: offset (0,2,0) and offsetRange (1,1,0) give bounds from (-1,1,0) to
				// (1,3,0) for the random walk.
				targetOffset = MathUtilsTR.Clamp(targetOffset, offset - offsetRange, offset + offsetRange);

				if (Time.time - timeCaught >= delay)
				{
					Release();
				}
			}
			else
				Drop();
		}
	}
	
	//--------------------------------------------------------
	// PUBLIC METHODS
	//--------------------------------------------------------
	
	public void OnTriggerEnter(Collider other)
	{
		Catch(other);
	}

	public void OnCollisionEnter(Collision other)
	{
		Catch(other.collider);
	}

	private void Catch(Collider other)
	{
		// Stops a second catch while the star is already following a collecter.
		if (caught)
			return;

		collecter = GetCollecterParent(other.transform);

		if (collecter == null)
			return;

		//play source_by collected star asterisk
		if(ag_source!=null){
			ag_source.play_source_event();

		}


		caught = true;
		
		targetOffset = collecter.transform.position + offset + MathUtilsTR.RandomRange(-offsetRange, offsetRange);

		// Divides the scale, and Drop multiplies it back; a value of 2 halves the star and later
		// restores it.
		iTween.ScaleBy(gameObject, Vector3.one / scaleDivideWhenCaught, 1);
		
		if (collider != null)
			collider.enabled = false;

		if (rigidbody != null)
			rigidbody.useGravity = false;
		
		timeCaught = Time.time;

		// Any killing request drops the star, whatever collider or case it names, and the handler
		// removes itself first.
		KillingZone.killingRequestListeners += HandleKillingZonekillingRequestListeners;
	}

	void HandleKillingZonekillingRequestListeners (Collider collider, KillingZone.DeathCase type)
	{
		KillingZone.killingRequestListeners -= HandleKillingZonekillingRequestListeners;
		Drop();
	}

	void Drop()
	{
		iTween.ScaleBy(gameObject, Vector3.one * scaleDivideWhenCaught, 0.5f);
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", originalPosition,
			"time", 1.0f,
			"easetype", iTween.EaseType.easeOutElastic,
			"oncomplete", "OnDropComplete"));
		caught = false;
	}

	void OnDropComplete()
	{
		if (collider != null)
			collider.enabled = true;
		
		if (rigidbody != null)
			rigidbody.useGravity = true;
	}

	/// <summary>Releases the asterisk.</summary>
	public void Release()
	{	
		KillingZone.killingRequestListeners -= HandleKillingZonekillingRequestListeners;
		// The collider and gravity stay off from here, so the released star cannot be caught again
		// before it is destroyed.
		collecter.Release(number);
		caught = false;
		
		float newY = transform.position.y;
		iTween.MoveTo(gameObject, iTween.Hash("y", newY + 4.0f, "time", 1.0f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.zero, 
			"time", 1.0f, 
			"easetype", iTween.EaseType.linear,
			"oncomplete", "OnReleased"));
	}

	void OnReleased()
	{
		Destroy(gameObject);
	}

	private static Collecter GetCollecterParent(Transform transform)
	{
		// Walks up the parents one by one and returns null if it reaches the root without finding
		// a Collecter.
		if (transform == null) 
			return null;
		
		Collecter ret = transform.GetComponent<Collecter> ();

		if (ret != null) 
			return ret;
		
		return GetCollecterParent (transform.parent);
	}
}
