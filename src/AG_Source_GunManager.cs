/*
 * Plays sounds for every shot reported by the static GunManager.OnShoot event while enabled: a
 * shot event, then a hit or a miss event depending on the result.
 */
using UnityEngine;

public class AG_Source_GunManager : AG_Source
{
	public GunManager gun_manager;
	public string shootEvent;
	public string shootMissEvent;
	public string shootSuccededEvent;
	public string __GunManagerAudioProperties_ = "===========================";
	
	// Use this for initialization
	public override void Start()
    {
		base.Start();
	}

    public override void OnEnable()
    {
        base.OnEnable();

        // Subscribes on each enable and unsubscribes on each disable.
        GunManager.OnShoot += onShoot;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        GunManager.OnShoot -= onShoot;
    }

	private void onShoot(bool shootSucceded)
    {
        // The shot event always plays, layered with exactly one of the two outcome events.
        play_audio_event(shootEvent);

        if (shootSucceded)
        {
			play_audio_event(shootSuccededEvent);
		}
		else
		{
			play_audio_event(shootMissEvent);			
		}
	}
}
