/*
 * While enabled, loops through _code pressing a key with iTween events. Each dot or dash plays
 * _moveDown, holds, then plays _moveUp. Spaces and slashes add pauses, and each full pass ends
 * with a long pause.
 */
using UnityEngine;
using System.Collections;

public class TelegraphSystem : MonoBehaviour {
	
	public iTweenEvent _moveUp;
	public iTweenEvent _moveDown;
	
	public string _code = "... --- ...";
	public float _time = 1f;
	
	void Awake() {
	}
	
	void OnEnable() {
		// Started by name so that StopCoroutine by name can end it on disable.
		StartCoroutine("StartCommunication");
	}
	
	void OnDisable() {
		StopCoroutine("StartCommunication");
	}
	
	private IEnumerator StartCommunication(){
		while(true){
			foreach(char c in _code.ToCharArray()){
				if(c == ' '){// word separator
					yield return new WaitForSeconds(_time * 0.25f);
				}
				else if(c == '/'){// sentence separator
					yield return new WaitForSeconds(_time * 5f);
				}
				else{
					if(_moveDown != null){
						_moveDown.Play();
						yield return new WaitForSeconds((float)_moveDown.Values["time"]);
					}
					if(c == '.'){ // short
						// With _time at 1, a dot holds 0.25 seconds and a dash 0.75 seconds, on
						// top of the tween times.
						yield return new WaitForSeconds(_time * 0.25f);
					}
					else{// long
						yield return new WaitForSeconds(_time * 0.75f);
					}
					if(_moveUp != null){
						_moveUp.Play();
						yield return new WaitForSeconds((float)_moveUp.Values["time"]);
					}
				}
			}
			yield return new WaitForSeconds(_time * 5f);
		}		
	}
	
}
