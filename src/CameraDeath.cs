/*
 * Switches the camera instantly to a configured death state whenever a KillingZone reports any
 * outcome other than NotDead, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(CameraDirector))]
public class CameraDeath : MonoBehaviour
{
	public CameraState _deathState;
	
	public Texture _fadeTexture;
	public Color _deathFade;
	public float _fadeTime;

	private CameraDirector _director;
	float _startPlayTime = float.NegativeInfinity;

	void Start()
	{
		_director = GetComponent<CameraDirector>();
		KillingZone.killingRequestListeners += Play;
	}

    void OnDestroy()
    {
        KillingZone.killingRequestListeners -= Play;
    }

    void Play(Collider collider, KillingZone.DeathCase type)
    {
        if (type != KillingZone.DeathCase.NotDead)
            _director.ChangeCameraState(_deathState, 0f, iTween.EaseType.linear);
	}
}
