using UnityEngine;

/// <summary>
/// Shows the snapshot GameStateManager took of the game when it paused, on this object's UITexture
/// or, without one, on its renderer.
/// </summary>
public class UpdateTextureToRender : MonoBehaviour
{
	public void UpdateTexture()
	{
		Texture snapshot = GameStateManager.Instance.TextureRender;
		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture != null)
		{
			uiTexture.mainTexture = snapshot;
		}
		else if (renderer != null)
		{
			renderer.material.mainTexture = snapshot;
		}
	}
}
