/*
 * After each jump, adds up how far the vehicle turns between physics steps until it lands, and
 * unlocks an achievement once the total passes 360 degrees. It listens for jumps only when both
 * vehicle components are present.
 */
using UnityEngine;
using System.Collections;

public class Achievement360Checker : MonoBehaviour
{
	private VehicleJumper _jumper;
	private VehicleStructure _structure;
	
	void Start()
	{
		_jumper = GetComponent<VehicleJumper>();
		_structure = GetComponent<VehicleStructure>();
		
		if (_jumper != null && _structure != null)
		{
			_jumper.Jumped += OnJumped;
		}
	}
	
	private IEnumerator CheckUpdate()
	{
		// Captured before the 0.3 s wait, so any turning during the wait counts in the first
		// sample.
		Quaternion lastRotation = transform.rotation;
		float rotationCount = 0;
		
		yield return new WaitForSeconds(0.3f);
		
		do
		{
			yield return new WaitForFixedUpdate();
			
			// Every turn adds to the total, whatever its axis or direction, so rocking back and
			// forth also counts.
			rotationCount += Mathf.Abs(Quaternion.Angle(transform.rotation, lastRotation));
			lastRotation = transform.rotation;
			
			if (Mathf.Abs(rotationCount) > 360)
			{
				SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_06");
				break;
			}
		}while(!_structure.IsGround);
		yield return null;
	}
	
	void OnJumped (int i)
	{
		StartCoroutine(CheckUpdate());
	}
}
