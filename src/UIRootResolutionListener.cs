/*
 * Recalculates the UIRoot on this object whenever FullScreenScript raises ResolutionChanged, and
 * subscribes only while the component is enabled.
 */
using UnityEngine;

public class UIRootResolutionListener : MonoBehaviour {
	private UIRoot  root;

	void Start(){
		root = GetComponent<UIRoot> ();
	}

	void OnEnable(){
		FullScreenScript.ResolutionChanged += OnResolutionChanged;
	}

	void OnDisable(){
		FullScreenScript.ResolutionChanged -= OnResolutionChanged;
	}

	void OnResolutionChanged(){
		root.Recalculate ();
	}
}
