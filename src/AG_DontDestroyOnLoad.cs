/*
 * Marks its GameObject in Awake so it survives scene loads.
 */
using UnityEngine;

public class AG_DontDestroyOnLoad : MonoBehaviour {

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
}
