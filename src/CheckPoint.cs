using UnityEngine;

/// <summary>
/// Trigger the vehicle passes: it becomes the last checkpoint and the level's state is saved. A
/// respawn puts the new vehicle there and resets the level to that state.
/// </summary>
public class CheckPoint : MonoBehaviour
{
	private static CheckPoint _lastCheckPoint;

	void OnTriggerEnter(Collider other)
	{
		if (_lastCheckPoint == this || other.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			return;

		_lastCheckPoint = this;
		ResetState.SaveAll();
	}

	/// <summary>
	/// Without a checkpoint reached in this level (the last one is destroyed with its level), the
	/// vehicle stays where it was made.
	/// </summary>
	public static void SpawnOnLastCheckPoint(Transform vehicle)
	{
		if (_lastCheckPoint != null)
		{
			vehicle.position = _lastCheckPoint.transform.position;
		}
		ResetState.ResetAll();
	}
}
