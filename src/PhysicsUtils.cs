using UnityEngine;

public class PhysicsUtils
{
	/// <summary>
	/// Switches gravity on a body; its velocity is left as it is.
	/// </summary>
	public static void UseGravity(Rigidbody body, bool useGravity)
	{
		body.useGravity = useGravity;
	}
}
