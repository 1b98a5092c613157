/*
 * Sets this star's material and RandomMoving unlock flag once at start, based on whether the
 * savegame records the star at _index in this object's chapter as collected.
 */
using UnityEngine;

[RequireComponent(typeof(ChapterComponent))]
[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(RandomMoving))]
public class AsteriskValley : MonoBehaviour {

	/// <summary>
	/// Star number within the chapter, passed with the chapter name to the savegame lookup.
	/// </summary>
	public int _index = 0;
	public Material materialEnabled;
	public Material materialDisabled;

	void Start () {
		string chapter = GetComponent<ChapterComponent>().chapter;
		RandomMoving randomMoving = GetComponent<RandomMoving>();

		if ( Savegame.Instance.IsCollectedStar(chapter, _index) ) {
			renderer.material = materialEnabled;
			randomMoving.unlocked = true;
		}
		else {
			renderer.material = materialDisabled;
			randomMoving.unlocked = false;
		}
	}
}
