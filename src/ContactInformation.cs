/*
 * Tracks what a physics body is touching and which trigger zones it is in, and raises events when
 * either changes. Each OnCollisionStay stores the contacts, averages their normals, and records
 * them with a timestamp in a five-slot ring buffer. normalEasiestInLast reads that buffer. The
 * same callback picks the most upward-facing contact and maps its collider's physic material to a
 * Surface through SurfaceManager. Zone membership is reference-counted by ChangeZone and ExitZone,
 * which must only run after Start has created the count dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContactInformation : MonoBehaviour {

	public delegate void			SurfaceHandler(SurfaceManager.SurfaceType type);
	public delegate void			ZoneTypeHandler(SurfaceManager.ZoneType type);
	public delegate void			CollisionEvent(Collision info);

    /// <summary>
    /// Age limit in seconds for archives read by normalEasiestInLast.
    /// </summary>
    public static readonly float    DELAY_COLLISION_ARCHIVE_EASIEST = .1f;

	public event 					SurfaceHandler SurfaceChanged;
	public event 					ZoneTypeHandler ZoneEnter;
	public event 					ZoneTypeHandler ZoneExit;
	public event 					CollisionEvent CollisionEnter;

	[System.NonSerialized]
	public 							ContactPoint[] _contacts;
	/// <summary>
	/// Holds the average of the latest contact normals, not their sum.
	/// </summary>
	public 							Vector3 _normalsSum;

    private int                     _indexCollisionTab;
    /// <summary>
    /// Ring buffer of the last five OnCollisionStay calls, written at _indexCollisionTab.
    /// </summary>
    private CollisionArchive[]      _collisionArchiveTab = new CollisionArchive[5];

    public bool                     _isGrounded;

    private PhysicMaterial			_currentSurfaceMaterial;
    private Surface					_currentSurface;
	private SurfaceManager.ZoneType _currentZoneType;
	/// <summary>
	/// Bitwise union of every zone currently held, unlike _currentZoneType, which is only the last
	/// zone passed to ChangeZone.
	/// </summary>
	private SurfaceManager.ZoneType _currentZonesType;

	private Dictionary<SurfaceManager.ZoneType, int> _zonesCount;

    public Vector3                  normalEasiestInLast
    {
        get
        {
            Vector3 easiestNormal = Vector3.zero;
            // With Time.time at 10.0 the cutoff is 9.9, so an archive from 9.95 counts and one
            // from 9.85 does not. If no archive qualifies, the result is Vector3.zero.
            float oldestTime = Time.time - DELAY_COLLISION_ARCHIVE_EASIEST;

            foreach(var archive in _collisionArchiveTab)
            {
                if(archive != null && archive.time > oldestTime)
                {
                    foreach(var point in archive.contacts)
                    {
                        // Keeps the normal with the largest y, so the flattest ground wins. The
                        // zero check makes the first point seen always count.
                        if(easiestNormal == Vector3.zero || point.normal.y > easiestNormal.y)
                            easiestNormal = point.normal;
                    }
                }
            }

            return easiestNormal;
        }
    }

	public Surface 					CurrentSurface
    {
        get
        {
            return _currentSurface;
        }
    }

    public SurfaceManager.ZoneType  CurrentZoneType
    {
        get
        {
            return _currentZoneType;
        }
    }

    public SurfaceManager.ZoneType  CurrentZonesType
    {
        get
        {
            return _currentZonesType;
        }
    }

	public void Start()
    {
		// The default surface is the first entry in SurfaceManager until a contact says otherwise.
		_currentSurface = SurfaceManager.Instance._surfaces[0];

		_zonesCount = new Dictionary<SurfaceManager.ZoneType, int>();
	}

	public void ChangeZone(SurfaceManager.ZoneType zone)
    {
		_currentZoneType = zone;

		// Entering a zone already held only raises its count, so ZoneEnter fires once per zone
		// until ExitZone brings the count back to zero.
		if(_zonesCount.ContainsKey (zone))
			++_zonesCount[zone];
		else
        {
			_zonesCount.Add (zone, 1);
			_currentZonesType |= zone;

			if(ZoneEnter != null)    
                ZoneEnter(zone);
		}
	}

	public void ExitZone(SurfaceManager.ZoneType zone)
    {
		// Exiting a zone that was never entered does nothing. ZoneExit fires only when the last
		// overlapping instance leaves.
		if(_zonesCount.ContainsKey (zone) && --_zonesCount[zone] == 0)
        {
			_zonesCount.Remove (zone);
			_currentZonesType &= ~zone;

			if(ZoneExit != null)
                ZoneExit(zone);
		}
	}	

	void OnCollisionEnter(Collision info)
    {
		if(CollisionEnter != null)
			CollisionEnter(info);
	}

	void OnCollisionStay(Collision info)
    {
        _contacts = info.contacts;
		
        Vector3 sumsNormals = Vector3.zero;
		ContactPoint staticCP = new ContactPoint();
		
        foreach(ContactPoint cp in info.contacts)
        {
            // Dividing each normal by the count yields an average. For example, normals (0,1,0)
            // and (1,0,0) give (0.5,0.5,0).
            sumsNormals += cp.normal / info.contacts.Length;

			if(staticCP.normal == Vector3.zero)
                staticCP = cp;
			else if(staticCP.normal.y < cp.normal.y)
                staticCP = cp;

			Debug.DrawLine(cp.point, cp.point + cp.normal, Color.green, 0, false);
		}

        PushInNormalEasiestTab(new CollisionArchive(info.contacts, Time.time));
		_normalsSum = sumsNormals;

		// Surface tracking only updates while a SurfaceChanged handler is subscribed. Contacts
		// whose collider has no shared material leave the current surface unchanged.
		if(SurfaceChanged != null && staticCP.otherCollider.sharedMaterial != _currentSurfaceMaterial && staticCP.otherCollider.sharedMaterial != null)
        {
			_currentSurfaceMaterial = staticCP.otherCollider.sharedMaterial;
			Surface surface = SurfaceManager.Instance.GetSurface (_currentSurfaceMaterial);
			
			// Two materials can map to the same Surface. In that case the new material is cached,
			// but no event fires.
			if(_currentSurface != surface)
            {
				_currentSurface = surface;
				SurfaceChanged(surface._type);
			}	
		}
        
		// Set on every stay and cleared on any exit. After leaving one of two colliders, it stays
		// false until the next stay callback.
		_isGrounded = true;
    }

    public class CollisionArchive
    {
        private ContactPoint[] _contacts;
        private float          _time;
        
        public CollisionArchive(ContactPoint[] contacts, float time)
        {
            _contacts = contacts;
            _time = time;
        }

        public ContactPoint[] contacts
        {
            get
            {
                return _contacts;
            }
        }

        public float time
        {
            get
            {
                return _time;
            }
        }
    }

    void PushInNormalEasiestTab(CollisionArchive archive)
    {
        _collisionArchiveTab[_indexCollisionTab] = archive;
        
        // Wraps around, so from index 4 the next write goes to 0 and overwrites the oldest
        // archive.
        _indexCollisionTab = (_indexCollisionTab + 1) % _collisionArchiveTab.Length;
    }

	void OnCollisionExit(Collision info)
    {
		_isGrounded = false;	
	}
}
