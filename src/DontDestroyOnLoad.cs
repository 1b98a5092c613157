/*
 * Keeps its GameObject alive across scene loads until RebootButton.OnReboot fires, which destroys
 * it. OnDestroy unsubscribes from that static event.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
        RebootButton.OnReboot += HandleReboot;
	}

    void OnDestroy()
    {
        RebootButton.OnReboot -= HandleReboot;
    }

    void HandleReboot()
    {
        Destroy(gameObject);
    }
}
