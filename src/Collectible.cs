using UnityEngine;
using System;

/// <summary>
/// A letter of the chapter's text. The vehicle catches it on entering its trigger: it is added to
/// StaticCollecter, Catch is told its number and it disappears.
/// </summary>
public class Collectible : MonoBehaviour
{
	/// <summary>
	/// Index of the letter in the chapter's collectible text; 27 is the bonus one.
	/// </summary>
	public int number;

	public static event Action<int> Catch;

	private bool _caught;

	void OnTriggerEnter(Collider other)
	{
		// Every vehicle collider enters, so only the first catch counts.
		if (_caught || other.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			return;

		_caught = true;
		StaticCollecter.Catch(this);
		if (Catch != null)
		{
			Catch(number);
		}
		gameObject.SetActive(false);
	}
}
