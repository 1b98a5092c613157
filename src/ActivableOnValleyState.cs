/*
 * Shows the object only when the save's 00_ORIGINS completion state matches activeOnState.
 */
using UnityEngine;

public class ActivableOnValleyState : ChangeOnValleyState
{
	protected override void OnSaveDataReady()
	{
		ValleyState state = Savegame.Instance.IsComplete("00_ORIGINS") ? ValleyState.Complete : ValleyState.Incomplete;
		this.gameObject.SetActive(state == this.activeOnState);
	}
}
