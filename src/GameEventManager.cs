/*
 * Static event hub for death and level-complete notifications. Each Fire method invokes the
 * subscribed handlers in the order they were added.
 */
using UnityEngine;

public class GameEventManager 
{
	public delegate void DeathEventHandler();
	public delegate void LevelCompleteEventHandler();

	public static event DeathEventHandler deathEventListeners;
	public static event LevelCompleteEventHandler levelCompleteEventListeners;

    public static void FireDeathEvent()
    {
        deathEventListeners();
    }

    public static void FireLevelCompleteEvent()
	{
        levelCompleteEventListeners();
	}
}
