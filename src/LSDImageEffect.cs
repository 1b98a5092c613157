using UnityEngine;

/// <summary>
/// Image effect of the main camera: splits the colour channels of the picture apart by
/// _chromaticAberration, which LSDEffect waves while the effect is on.
/// </summary>
[RequireComponent(typeof(Camera))]
public class LSDImageEffect : MonoBehaviour
{
	public float _chromaticAberration;
	public Material _material;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (_material == null)
		{
			Graphics.Blit(source, destination);
			return;
		}
		_material.SetFloat("_ChromaticAberration", _chromaticAberration);
		Graphics.Blit(source, destination, _material);
	}
}
