/*
 * Raises the static OnValidate event when clicked or when ValidateTuto is called directly.
 */
using UnityEngine;

public class ValidateTutoMenu : MonoBehaviour {
	
	public delegate void ValidateHandler();

	public static event ValidateHandler OnValidate;

	void OnClick(){
		ValidateTuto ();
	}

	public static void ValidateTuto(){
		if(OnValidate != null){
			OnValidate();
		}
	}
}
