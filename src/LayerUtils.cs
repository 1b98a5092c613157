using UnityEngine;

public class LayerUtils
{
	/// <summary>
	/// True when the mask holds the layer's bit.
	/// </summary>
	public static bool IsInLayerMask(int layer, LayerMask mask)
	{
		return (mask.value & (1 << layer)) != 0;
	}
}
