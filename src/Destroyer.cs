using UnityEngine;

// Use for destroying unused things like enemies or cactus
public class Destroyer : MonoBehaviour {

	public float delay;
}
