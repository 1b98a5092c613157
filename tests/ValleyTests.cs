/*
 * Boots the game, completes the given chapters and restarts through ProgressScene. It then builds
 * valley-dependent parts with the Valley helper and checks what the hub shows: which object is
 * active, where the placed object sits and which ambience plays. The rows show that two completed
 * chapters switch the hub to the valley and a third switches the ambience from amb1 to amb2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ValleyTests
{
	[Theory]
	[InlineData(new string[0], false, "amb1")]
	[InlineData(new[] { "00_ORIGINS", "01_GOTHIC" }, true, "amb1")]
	[InlineData(new[] { "00_ORIGINS", "01_GOTHIC", "02_GARAMOND" }, true, "amb2")]
	public void TheHubChangesWithTheCompletedChapters(string[] completed, bool valley, string ambience)
	{
		Host.Boot();
		Engine.Step();
		foreach (string chapter in completed)
		{
			ProgressScene.CompleteChapter(chapter);
		}
		ActivableOnValleyState city = null, town = null;
		ProgressScene.NewStart(delegate
		{
			// Built before the save is loaded: they wait for it.
			city = Valley<ActivableOnValleyState>(ValleyState.City);
			town = Valley<ActivableOnValleyState>(ValleyState.Valley);
		});
		PositionOnValleyState placed = Valley<PositionOnValleyState>(ValleyState.Valley, delegate(PositionOnValleyState p)
		{
			p.spawner = new GameObject("Spawner").transform;
			p.spawner.position = new Vector3(10, 0, 0);
		});
		GameObject template = ProgressScene.AudioEvents("amb1", "amb2");
		Valley<AG_Source_Amb_Valley>(ValleyState.Valley, delegate(AG_Source_Amb_Valley a)
		{
			a.template_audiosource = template;
			a.ambiance_1_1 = "amb1";
			a.ambiance_2_1 = "amb2";
		});
		Engine.Step(2);

		Assert.Equal(!valley, city.gameObject.activeSelf);
		Assert.Equal(valley, town.gameObject.activeSelf);
		// The placed object moves to the spawner's x of 10 only in the valley state; otherwise it
		// stays at 0.
		Assert.Equal(valley ? 10f : 0f, placed.transform.position.x);
		Assert.Equal(new[] { ambience }, Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
		Assert.Empty(Engine.exceptions);
	}

	static T Valley<T>(ValleyState state, System.Action<T> set = null) where T : MonoBehaviour
	{
		// Built inactive so activeOnState and the optional setup are applied before the part
		// wakes.
		T part = Host.Make<T>(typeof(T).Name + state, false);
		if (part is ChangeOnValleyState change)
		{
			change.activeOnState = state;
		}
		if (set != null)
		{
			set(part);
		}
		part.gameObject.SetActive(true);
		return part;
	}
}
