/*
 * Each time it is enabled, runs the base enable handling and then plays one or two ambiance
 * events, chosen by how much of the current chapter is complete.
 */
using UnityEngine;

public class AG_Source_Amb_Valley : AG_Source
{
	public float chapterProgression;

	public string ambiance_1_1;
	public string ambiance_1_2;

	public string ambiance_2_1;
	public string ambiance_2_2;
	
	public string ambiance_3;

	public string ambiance_4;

    public string ambiance_5_1;
    public string ambiance_5_2;

	public string __ambValleyOptions_ = "===============================";

	public float triggerAmb_2 = .25f;
	public float triggerAmb_3 = .5f;
	public float triggerAmb_4 = .75f;
	public float triggerAmb_5 = .85f;
	
	// Use this for initialization
	public override void OnEnable()
	{
		base.OnEnable();

		chapterProgression = Savegame.Instance.PercentChapterComplete();

        // Bands with the default thresholds: below 0.25 plays the 1_x pair, up to 0.5 the 2_x
        // pair, up to 0.75 ambiance_3, up to 0.85 ambiance_4, and from 0.85 the 5_x pair; for
        // example, 0.6 plays ambiance_3.
        if (chapterProgression < triggerAmb_2)
        {
            play_audio_event(ambiance_1_1);
			play_audio_event(ambiance_1_2);
		}
		else if(chapterProgression >= triggerAmb_2 && chapterProgression < triggerAmb_3)
        {
			play_audio_event(ambiance_2_1);
			play_audio_event(ambiance_2_2);
		}
        else if (chapterProgression >= triggerAmb_3 && chapterProgression < triggerAmb_4)
        {
			play_audio_event(ambiance_3);
		}
        else if (chapterProgression >= triggerAmb_4 && chapterProgression < triggerAmb_5)
        {
			play_audio_event(ambiance_4);
		}
        else if (chapterProgression >= triggerAmb_5)
        {
			play_audio_event(ambiance_5_1);
			play_audio_event(ambiance_5_2);
        }
	}
}
