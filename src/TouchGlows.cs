/*
 * Shows a glow sprite under each of up to two fingers reported by InputManager. A glow is hidden
 * when its finger reads NULL_POSITION.
 */
using UnityEngine;

public class TouchGlows : MonoBehaviour {

	public UISprite glow1;
	public UISprite glow2;
	
	float glow1Start;
	float glow2Start;
	public float delay = 0.7f;
	public float maxAlpha = 0.8f;
	
	void FixedUpdate () {
		if(InputManager.Instance.consideredFinger1 != InputManager.NULL_POSITION){
			if(!glow1.gameObject.activeSelf){
				glow1.gameObject.SetActive(true);
				// The start time is taken only when the glow appears, so the alpha ramp passed to
				// ratio runs from 0 to maxAlpha over delay seconds after each touch.
				glow1Start = Time.time;
			}
			
			glow1.alpha = MathUtilsTR.ratio(Time.time, glow1Start, glow1Start + delay, 0, maxAlpha, true);
			
			glow1.transform.localPosition = InputManager.Instance.consideredFinger1;
		}
		else{
			glow1.gameObject.SetActive(false);
		}

		if(InputManager.Instance.consideredFinger2 != InputManager.NULL_POSITION){
			if(!glow2.gameObject.activeSelf){
				glow2.gameObject.SetActive(true);
				glow2Start = Time.time;
			}
			
			glow2.alpha = MathUtilsTR.ratio(Time.time, glow2Start, glow2Start + delay, 0, maxAlpha, true);
			
			glow2.transform.localPosition = InputManager.Instance.consideredFinger2;
		}
		else{
			glow2.gameObject.SetActive(false);
		}
	}
}
