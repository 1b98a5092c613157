/*
 * Holds a list of achievement descriptions and gives one shared instance. The instance is reused
 * from the scene when one exists, and is otherwise created on first access.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour {
    public List<TypeRiderAchievementDescription> _achievements;
	
	private static AchievementManager _instance;
	
	public static AchievementManager Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(AchievementManager)) as AchievementManager;
				if(_instance == null)
				{
					GameObject go = new GameObject("Achievement Manager");
					_instance = go.AddComponent<AchievementManager>();
				}
			}
			return _instance;
		}
	}
}
