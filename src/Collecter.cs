using UnityEngine;

/// <summary>
/// Put on the object that catches stars: an Asterisk follows it, then releases its number here,
/// which tells OnCollect.
/// </summary>
public class Collecter : MonoBehaviour
{
	public delegate void CollectHandler(int collected);

	public static event CollectHandler OnCollect;

	public void Release(int number)
	{
		if (OnCollect != null)
		{
			OnCollect(number);
		}
	}
}
