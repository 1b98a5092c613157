/*
 * Toggles muting of all sound through the audio engine under the first object tagged
 * SND_AlwaysLoaded, which is looked up on the first click. The first click mutes because cutSound
 * starts false, and the sprite follows the state.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour 
{
    private bool cutSound = false;
    public UISprite sprite;
    public string spriteNameOn = "son";
    public string spriteNameOff = "son-1";
    private AG_AudioEngine audio_engine = null;
	void OnClick()
	{
		if (audio_engine == null)
		{
			GameObject[] list = GameObject.FindGameObjectsWithTag("SND_AlwaysLoaded");
			audio_engine = list[0].GetComponentInChildren<AG_AudioEngine>();
		}
        audio_engine.getMixer().cutAllSound(!cutSound);
        cutSound = !cutSound;
		
		
		if (sprite != null)
		{
            sprite.spriteName = cutSound ? spriteNameOff : spriteNameOn;
		}
	}
}
