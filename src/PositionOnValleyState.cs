/*
 * Moves this object to the spawner when the state saved for the chapter 00_ORIGINS matches
 * activeOnState.
 */
using UnityEngine;

public class PositionOnValleyState : ChangeOnValleyState {
    public Transform spawner;

    protected override void OnSaveDataReady() {
        ValleyState currentValleyState = Savegame.Instance.IsComplete("00_ORIGINS") ? ValleyState.Valley : ValleyState.City;
        if (currentValleyState == activeOnState) {
            transform.position = spawner.position;
        }
    }
}
