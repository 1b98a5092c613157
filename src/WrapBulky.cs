/*
 * Exposes the most recently awakened instance through the static Instance. At start, it builds a
 * GUIStyle whose normal background is a texture loaded from Resources.
 */
using UnityEngine;

/// <summary>
/// class WrapBulky
/// </summary>
public class WrapBulky : MonoBehaviour {
	
    public static WrapBulky Instance;
    private float lastBulkyCheck;
    private bool isOpen;
    private GUIStyle styleBulkyChannel;
    private float BulkyCheckInterval = 0.5f;
    public bool GuiActive = true;
	
	void Awake() {
		// Each Awake overwrites Instance, so with several components in a scene the last one to
		// wake is the one returned.
		Instance = this;	
	}
	
	/// <summary>
    /// Use this for initialization
    /// </summary>
    void Start () {
		styleBulkyChannel = new GUIStyle();
		// The "as" cast leaves the background null if the loaded asset is not a Texture2D.
		styleBulkyChannel.normal.background = Resources.Load("HUD/MelviFen/BulkyChannel_def") as Texture2D;
	}
	
	public void OpenRating(bool force) {
	}
	
	public void OpenChannel() {
	}
}
