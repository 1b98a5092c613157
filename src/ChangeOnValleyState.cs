using UnityEngine;

/// <summary>
/// Base of what changes with the valley's state: OnSaveDataReady runs once the save is loaded,
/// at Start when it already is.
/// </summary>
public abstract class ChangeOnValleyState : MonoBehaviour
{
	public ValleyState activeOnState;

	void Start()
	{
		if (Savegame.Instance.saveDataReady)
		{
			OnSaveDataReady();
		}
		else
		{
			Savegame.OnSaveDataReady += HandleSaveDataReady;
		}
	}

	void OnDestroy()
	{
		Savegame.OnSaveDataReady -= HandleSaveDataReady;
	}

	void HandleSaveDataReady()
	{
		Savegame.OnSaveDataReady -= HandleSaveDataReady;
		OnSaveDataReady();
	}

	protected virtual void OnSaveDataReady()
	{
	}
}
