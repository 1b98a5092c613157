/*
 * Plays the default event each time the assigned Defilement raises listenersOff, with the handler
 * hooked only while enabled; the collider argument is ignored.
 */
using UnityEngine;

public class AG_Source_Defileur : AG_Source
{
    public Defilement defileur;

    public string __DefileurOptions_ = "========================";

	// Use this for initialization
	public override void Start()
    {
		base.Start();
	}

    public override void OnEnable()
    {
        base.OnEnable();

        // defileur must be assigned before the component is enabled, since adding a handler
        // through a null field throws.
        defileur.listenersOff += onDefile;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        defileur.listenersOff -= onDefile;
    }

    private void onDefile(Collider collider)
    {
        play_source_event();
    }
}
