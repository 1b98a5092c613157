using UnityEngine;

/// <summary>
/// One way of framing the level, read by CameraDirector each physics step: weighted targets and
/// the vehicle, offset, look-ahead, smoothing, zoom and bounds. CameraDirector.ChangeCameraState
/// blends from the previous state to this one.
/// </summary>
public class CameraState : MonoBehaviour
{
	[System.Serializable]
	public class Target
	{
		public Transform _target;
		public float _weight = 1f;
	}

	// The camera aims at the weighted average of the targets and, when its weight is above 0, the
	// vehicle.
	public Target[] _targets = new Target[0];
	public float _vehicleWeight = 1f;
	public Vector3 _offset;

	// The safe zone bounds the camera only when used; the vehicle can be forced to stay on screen.
	public bool _usingSafeZone;
	public Rect _safeZone;
	public bool _vehicleOnScreen;

	// Look-ahead from the vehicle's velocity averaged over about half of _lowPassFactor steps.
	public float _lowPassFactor = 10f;
	public float _vehicleAhead;

	// Fractions of the gap covered per physics step.
	public float _smoothPosition = 0.1f;
	public float _smoothZoom = 0.1f;

	public float _maximumZoomOut = 10f;
	public float _fov = 60f;
}
