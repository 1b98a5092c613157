/*
 * Sends OnDeath to anything that enters, without needing a receiver, and draws a skull icon gizmo
 * in the editor.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider other)
	{
		other.gameObject.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Skull And Crossbones Icon.tif");
	}
}
