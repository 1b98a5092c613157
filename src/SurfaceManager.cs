/*
 * Maps physic materials to surface types and settings through an inspector-filled table held by a
 * persistent singleton. Lookups match by name substring, so instanced material names still resolve
 * to their configured surface. Also defines the zone flags used by trigger zones.
 */
using UnityEngine;

[System.Serializable]
public class Surface 
{
	public SurfaceManager.SurfaceType _type;
	public PhysicMaterial[] _materials;
	public float _StaticFriction4Vehicle;
}

public class SurfaceManager : MonoBehaviour {
	
	#region singleton

	private static SurfaceManager instance;
	
	public static SurfaceManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SurfaceManager)) as SurfaceManager;	
				if (instance == null)
				{
					var go = new GameObject("SurfaceManager");
					instance = go.AddComponent<SurfaceManager>();
				}
			}
		
			return instance;
		}
	}
	
	#endregion


	
	public enum SurfaceType
	{
		Ground,
		Ice,
		Snow,
		Ink,
		Bouncy,
		Grass,
		Gravel,
		Rock,
		Sand,
		Wood,
		Metal_Hard,
		Metal_Soft,
		Water,
		Abstract,
		Pixel,
		Comic
	}

	/// <summary>
	/// Values are powers of two so zones can be combined, e.g. Water | Stream is 6; Air is 0,
	/// meaning no flag set.
	/// </summary>
	[System.Flags]
	public enum ZoneType
	{
		Air = 0,
		Wind = 1,
		Water = 2,
		Stream = 4,
		Ink = 8,
		AntiGravity = 16,
	}

	public Surface[] _surfaces;
	public SurfaceType _defaultSurfaceType;
	public ZoneType _defaultZoneType;

	void Awake()
	{
		// A second instance removes its own component so the first one stays the singleton.
		if (instance != null && instance != this)
		{
			Destroy(this);
		}
		else
		{
			instance = this;
		}

		DontDestroyOnLoad(this);
	}
	
	public SurfaceType GetSurfaceType(PhysicMaterial physicMaterial)
	{
		if (_surfaces != null)
		{
			// Using substrings : WheelRayCast.physicMaterial.name contains surfaces[i]._material.name
			foreach (Surface surface in _surfaces)
			{
				if (surface._materials != null)
				{
					// Surfaces and their materials are checked in array order and the first
					// material whose name appears in the given name wins, so "Ice (Instance)"
					// matches a material named "Ice".
					foreach(PhysicMaterial mat in surface._materials)
					{
						if (physicMaterial.name.Contains(mat.name))
						{
							return surface._type;
						}
					}
				}
			}
		}
		
		return _defaultSurfaceType;
	}
	
	public Surface GetSurface(PhysicMaterial physicMaterial)
	{
		if (_surfaces != null)
		{
			// Using substrings : WheelRayCast.physicMaterial.name contains surfaces[i]._material.name
			foreach (Surface surface in _surfaces)
			{
				if (surface._materials != null)
				{
					foreach(PhysicMaterial mat in surface._materials)
					{
						if (physicMaterial.name.Contains(mat.name))
						{
							return surface;
						}
					}
				}
			}
		}
		
		return _surfaces[0];
	}
}
