/*
 * Plays a sound whenever a collectible is caught, listening to the static Collectible.Catch event
 * only while enabled.
 */
using UnityEngine;

public class AG_Source_Collectible : AG_Source
{
    public string alphabetEvent;
    public string esperluetteEvent;

    // Use this for initialization
    public override void OnEnable()
    {
        base.OnEnable();

        // Subscribes on each enable and unsubscribes on each disable.
        Collectible.Catch += collectibleCatched;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        Collectible.Catch -= collectibleCatched;
    }

    private void collectibleCatched(int collectibleID)
    {
        // ID 27 selects esperluetteEvent; every other ID plays alphabetEvent.
        if (collectibleID == 27)
        {
            play_audio_event(esperluetteEvent);
        }
        else
        {
            play_audio_event(alphabetEvent);
        }
    }
}
