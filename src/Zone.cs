/*
 * Tells a collider's ContactInformation, if it has one, to switch to this zone type on trigger
 * entry and to exit it on trigger exit.
 */
using UnityEngine;

public class Zone : MonoBehaviour 
{
	public SurfaceManager.ZoneType _zoneType;
	
	void OnTriggerEnter(Collider collider)
	{
		ContactInformation info = collider.GetComponent<ContactInformation>();
		if (info != null)
		{
			info.ChangeZone(_zoneType);			
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		ContactInformation info = collider.GetComponent<ContactInformation>();
		
		if (info != null)
		{			
			info.ExitZone(_zoneType);			
		}
	}
}
