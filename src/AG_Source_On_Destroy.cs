/*
 * Plays onDestroyEvent each time the component is disabled, after the base disable handling.
 */
using UnityEngine;

public class AG_Source_On_Destroy : AG_Source {


    public string onDestroyEvent;

    public override void OnDisable()
    {
		base.OnDisable();
        sound_manager.play_event_source(onDestroyEvent, this);
    }
}
