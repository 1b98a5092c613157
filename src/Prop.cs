using UnityEngine;

/// <summary>
/// A level prop; while activeProp is off, its Rolling leaves it at rest.
/// </summary>
public class Prop : MonoBehaviour
{
	public bool activeProp = true;
}
