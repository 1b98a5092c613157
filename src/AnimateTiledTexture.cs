/*
 * Animates a texture laid out as a grid of frames by moving the material's texture offset to the
 * next tile at framesPerSecond. columns and rows must be above zero, and sharedMaterial is changed
 * for every renderer that uses it.
 */
using UnityEngine;
using System.Collections;

class AnimateTiledTexture : MonoBehaviour

{

	int index = 0;

	public int columns = 2;

	public int rows = 2;

	public float framesPerSecond = 10.0f;

 

	void Start()
	{
		StartCoroutine(updateTiling());
		
		// Set Size
		Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", size);
	}

	IEnumerator updateTiling()

	{
		while (true) 
		{

			index++;

			if (index >= rows * columns) 
			{

				index = 0;

			}

			// Split into x and y indexes

			Vector2 offset = new Vector2( (float) index / columns - index / columns, (float) (index / columns) / rows);

			renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);

			yield return new WaitForSeconds(1.0f / framesPerSecond);

		}

	}

}
