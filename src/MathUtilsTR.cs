using UnityEngine;

/// <summary>
/// Vector helpers: component-wise absolute value, random and clamp, and linear remapping.
/// </summary>
public class MathUtilsTR
{
	public static Vector3 Abs(Vector3 v)
	{
		return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
	}

	/// <summary>
	/// Maps v from [inMin, inMax] to [outMin, outMax]; with clamp the result stays in the output
	/// range, without it the line goes on past both ends.
	/// </summary>
	public static float ratio(float v, float inMin, float inMax, float outMin, float outMax, bool clamp)
	{
		// An empty input range gives the output start.
		if (inMax == inMin)
		{
			return outMin;
		}
		float t = (v - inMin) / (inMax - inMin);
		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}
		return outMin + (outMax - outMin) * t;
	}

	/// <summary>
	/// A vector whose every component is drawn in [min, max].
	/// </summary>
	public static Vector3 RandomRange(float min, float max)
	{
		return new Vector3(Random.Range(min, max), Random.Range(min, max), Random.Range(min, max));
	}

	public static Vector3 RandomRange(Vector3 min, Vector3 max)
	{
		return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}

	public static Vector3 Clamp(Vector3 v, Vector3 min, Vector3 max)
	{
		return new Vector3(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y), Mathf.Clamp(v.z, min.z, max.z));
	}
}
