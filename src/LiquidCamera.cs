using UnityEngine;

/// <summary>
/// On the main camera. The camera tagged LiquidCamera sees only the fluid particles and renders
/// them into a texture; before each main render, RenderLiquid turns that texture into the liquid
/// (through the liquid material's threshold) in liquidResult, which a quad of the scene shows.
/// </summary>
[RequireComponent(typeof(Camera))]
public class LiquidCamera : MonoBehaviour
{
	public Material liquidMaterial;
	public RenderTexture liquidResult;

	private RenderTexture _particlesTexture;

	void Start()
	{
		GameObject cam = GameObject.FindWithTag("LiquidCamera");
		if (cam != null)
		{
			_particlesTexture = new RenderTexture(Screen.width, Screen.height, 0);
			cam.GetComponent<Camera>().targetTexture = _particlesTexture;
		}
	}

	void OnPreRender()
	{
		RenderLiquid();
	}

	public void RenderLiquid()
	{
		if (_particlesTexture != null && liquidResult != null && liquidMaterial != null)
		{
			Graphics.Blit(_particlesTexture, liquidResult, liquidMaterial);
		}
	}
}
