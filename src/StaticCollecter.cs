/*
 * Keeps a static list of caught collectible numbers, with no duplicate check, and unlocks an
 * achievement through SocialManager when collectible 27 is caught.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticCollecter 
{
	public static List<int> caughtObjects = new List<int>();

	public static void Clear()
	{
		caughtObjects.Clear();
	}
	
	public static void Catch(Collectible caught)
	{
		caughtObjects.Add(caught.number);		

		if(caught.number == 27)
		{		
			SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_01");
		}
	}

	public static bool IsCaught(int collectible)
	{
		return caughtObjects.Contains(collectible);
	}
}
