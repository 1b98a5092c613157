/*
 * On retina devices, multiplies the local scale and, for each flag set, the local X or Y position
 * by ratio, once at start. For example, a position x of 100 becomes 142.
 */
using UnityEngine;

public class WidgetRetinaAdapter : MonoBehaviour {
	
	public bool adaptPositionX = false;
	public bool adaptPositionY = false;
	public float ratio = 1.42f;
	
	public bool adaptScale = true;
	
	void Start () {
		if(DeviceUtils.isRetina) {
			
			if(adaptScale) {
				transform.localScale *= ratio;
			}
			
			Vector3 newPos = transform.localPosition;
			if(adaptPositionX) {
				newPos.x = newPos.x *ratio;
			}
			if(adaptPositionY) {
				newPos.y = newPos.y * ratio;
			}
			transform.localPosition = newPos;
		}
	}
}
