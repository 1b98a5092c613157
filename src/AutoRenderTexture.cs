using UnityEngine;

public class AutoRenderTexture : MonoBehaviour 
{
	RenderTexture renderTexture;

	void Start()
	{
		// The texture matches the screen size at Start. A later resolution change keeps the old
		// size.
		renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
		camera.targetTexture = renderTexture;
	}

	void OnDestroy()
	{
		// Detaches the texture so the camera renders to the screen again, and frees it.
		camera.targetTexture = null;
		Destroy(renderTexture);
	}
}
