/*
 * Moves this object along x toward a target in whole cellSize steps, at most one step per
 * interval. The target is VehicleStructure.Instance when targetVehicle is true, and target
 * otherwise. The repeating call runs only while the component is enabled.
 */
using UnityEngine;

public class FollowingPixels : MonoBehaviour {
	
	public Transform target;
	private Transform _transform;
	private float _deltaTime;
	public float limitLeft;
	public float limitRight;
	public float cellSize = 1.0f;
	public float speed = 1.0f;
	public bool targetVehicle = true;

	void Awake()
	{
		_transform = GetComponent<Transform>();
		// The interval is speed steps per second, fixed in Awake. For example, speed 4 gives one
		// check every 0.25 seconds.
		_deltaTime = 1.0f/speed;
	}

	void OnEnable()
	{
		InvokeRepeating("UpdatePosition", 0.0f, _deltaTime);
	}

	void OnDisable()
	{
		CancelInvoke("UpdatePosition");
	}
	
	private void UpdatePosition()
	{
		Transform targetTransform = targetVehicle ? VehicleStructure.Instance.transform : target;
		Vector3 pos = _transform.position;
		float targetPos = targetTransform.position.x;
		
		// The object moves only when the target is more than one cell away. The limits are checked
		// before the step, so with limitLeft 0 and cellSize 1 the object can still reach -1.
		if(targetPos < pos.x - cellSize && pos.x >= limitLeft)
		{
			pos.x -= cellSize;
		}
		else if(targetPos > pos.x + cellSize && pos.x <= limitRight)
		{
			pos.x += cellSize;
		}
		
		_transform.position = pos;
	}
}
