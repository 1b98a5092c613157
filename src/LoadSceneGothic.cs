/*
 * Loads the "01_GOTHIC" chapter through LevelsManager when starting.
 */
using UnityEngine;

public class LoadSceneGothic : MonoBehaviour {
	
	void Start () {
		LevelsManager.Instance.LoadChapter("01_GOTHIC");
	}
}
