/*
 * Moves the main camera each physics step from a CameraState. It computes a field of view and a
 * position from weighted targets, the player vehicle, a velocity lead and a zoom-out that fits the
 * targets, and blends from the previous state during a transition. It then clamps the result into
 * safe zones, keeps the player on screen and adds the CameraAnimator offset. ChangeCameraState
 * starts a 0 to 1 iTween value tween whose callbacks feed the blend factor; fades use iTween's
 * camera fade object with one cached texture per color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class CameraDirector : MonoBehaviour
{
	static CameraDirector _instance;
	/// <summary>
	/// Resolves lazily from the main camera, adding the component when it is missing; stays null
	/// while no main camera exists.
	/// </summary>
	public static CameraDirector Instance
	{
		get
		{
			if (_instance == null && Camera.mainCamera != null)
			{
				_instance = Camera.mainCamera.GetComponent<CameraDirector>();
				if(_instance == null)
					_instance = Camera.mainCamera.gameObject.AddComponent<CameraDirector>();
			}
			return _instance;
		}
	}

	public CameraState _currentState;
	CameraState _lastState;
	/// <summary>
	/// _lastTimeChange and _currentTimeForTransition decide whether a blend is still running;
	/// _lerpTimeForTransition is the eased 0 to 1 factor written by the iTween callbacks.
	/// </summary>
	float _lastTimeChange;
	float _currentTimeForTransition;
    float _lerpTimeForTransition;

    public Rect _safeZone;
    /// <summary>
    /// Depth captured in Awake; the zoom target is measured from it, not from the current depth.
    /// </summary>
    float _originalZ;
            
    Rigidbody _vehicle;

    public Vector3 _offsetAnimation;
    /// <summary>
    /// Offset added in the previous step, subtracted at the start of the next so animation offsets
    /// never pile up.
    /// </summary>
    private Vector3 _lastOffsetAnimation;
    
    CameraAnimator _animator;

    #region Fade
    bool _isFade;
    Dictionary<Color, Texture2D> _fadeTextures;
    public Texture2D _fadeWhite;
    public Texture2D _fadeBlack;
    #endregion

    Vector3 _vehicleLastVelocity = Vector3.zero;
    
    void Awake()
	{
        _originalZ = transform.position.z;
        _animator = GetComponent<CameraAnimator>();

		GameObject go = iTween.CameraFadeAdd();
		if (go != null)
			go.layer = LayerMask.NameToLayer("AllCameras");

		_fadeTextures = new Dictionary<Color, Texture2D>();
		_fadeTextures.Add(Color.white, _fadeWhite);
		_fadeTextures.Add(Color.black, _fadeBlack);

		// _isFade is still false here, so FadeIn runs FadeFrom with amount 1: the level opens
		// covered in white, which clears over one second.
		Instance.FadeIn(Color.white, 1f);
        AudioManager.instance.SetBusVolumeFactorRelative("music_ingame_bus", AGp_Bus.GainType.FXGain, 1f, 1f);
        AudioManager.instance.SetBusVolumeFactorRelative("sfx3D_bus", AGp_Bus.GainType.FXGain, 1f, 1f);
	}
    
    void FixedUpdate()
    {
        if (_currentState != null)
        {
            transform.position -= _lastOffsetAnimation;

            // Calculation for the camera lerp between two camera states

            if (_lastState == null || Time.timeSinceLevelLoad - _lastTimeChange > _currentTimeForTransition || _currentTimeForTransition == 0f)
            {
                camera.fieldOfView = CameraFov(_currentState);
				transform.position = CameraPosition(_currentState);
            }
            else
            {
                camera.fieldOfView = Mathf.Lerp(CameraFov(_lastState), CameraFov(_currentState), _lerpTimeForTransition);
				transform.position = Vector3.Lerp(CameraPosition(_lastState), CameraPosition(_currentState), _lerpTimeForTransition);
            }

            // Available only with a static camera
            if (_currentState._usingSafeZone)
                LimitCameraPosition(_currentState._safeZone);

            // Keep sure to stay in plane boundaries
            LimitCameraPosition(_safeZone);


            // Ensure that we see the player (used on some platform camera)
            if (_vehicle != null && _currentState._vehicleOnScreen)
            	PositionMustBeOnScreen(_vehicle.transform.position);

			// apply last camera animation position
			if (_animator != null) 
            {
				transform.position += _animator._offsetAnimtation;
				_lastOffsetAnimation = _animator._offsetAnimtation;
			}
		}
	}

    Queue<Vector3> _lowPassFilterQueue = new Queue<Vector3>();

    // Caculate the camera position
    Vector3 CameraPosition(CameraState state)
    {
        Vector3 temporaryPosition = Vector3.zero;
		Vector3 afterPosition = Vector3.zero;
		float weight = 0f;

        // Retrieve all boundaries of all targets to generate a zoomout
		Vector3 bottomLeft = Vector3.zero;
		Vector3 topRight = Vector3.zero;

		// Object focus
        if (state._targets.Length >= 1)
        {
			bottomLeft = state._targets[0]._target.position;
			topRight = bottomLeft;
			foreach (var target in state._targets)
			{
				temporaryPosition += target._target.position * target._weight;
				weight += target._weight;
				
				bottomLeft.x = System.Math.Min(target._target.position.x, bottomLeft.x);
				bottomLeft.y = System.Math.Min(target._target.position.y, bottomLeft.y);
				topRight.x = System.Math.Max(target._target.position.x, topRight.x);
				topRight.y = System.Math.Max(target._target.position.y, topRight.y);
			}
        }

        // player focus
        if (state._vehicleWeight > 0f)
        {
            // Retrive informations about player
            if (_vehicle == null)
            {
                // Found once by the Player tag and kept; the velocity queue restarts with it.
                _vehicle = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
                _lowPassFilterQueue.Clear();
            }

            temporaryPosition += _vehicle.transform.position * state._vehicleWeight;
            weight += state._vehicleWeight;

            if (state._targets.Length == 0)
            {
				bottomLeft = _vehicle.transform.position;
				topRight = bottomLeft;
            }
            else
            {
                bottomLeft.x = System.Math.Min(_vehicle.transform.position.x, bottomLeft.x);
                bottomLeft.y = System.Math.Min(_vehicle.transform.position.y, bottomLeft.y);
                topRight.x = System.Math.Max(_vehicle.transform.position.x, topRight.x);
                topRight.y = System.Math.Max(_vehicle.transform.position.y, topRight.y);
            }
        }

        // The weighted average of the targets and the player.
        if (weight != 0f)
            temporaryPosition /= weight;
        
        // Apply constant camera offset
        temporaryPosition += state._offset;
        temporaryPosition.z = transform.position.z;
        
        // Camera vehicle velocity anticipation  
        if (_vehicle != null)
        {
            // Keeps about half of _lowPassFactor samples: with 10 the queue holds 5. At most one
            // sample leaves per call, so lowering the factor leaves the queue at its old length.
            if (_lowPassFilterQueue.Count >= _currentState._lowPassFactor * 0.5f)
                _lowPassFilterQueue.Dequeue();
            _lowPassFilterQueue.Enqueue(_vehicle.velocity);
                
            Vector3 averageVelocity = Vector3.zero;
            Vector3[] values = _lowPassFilterQueue.ToArray();
            for(int i=0; i<_lowPassFilterQueue.Count; i++) 
            {
                averageVelocity += values[i];
            }
            
            if (_lowPassFilterQueue.Count > 0) 
            {
                averageVelocity /= _lowPassFilterQueue.Count;
            }
            
            temporaryPosition += averageVelocity * state._vehicleAhead * 1.3f;
        }
        
		afterPosition = transform.position;
		afterPosition += (temporaryPosition - transform.position) * state._smoothPosition;

        temporaryPosition.z = _originalZ;
        temporaryPosition.z += state._offset.z;
        // ZoomOut's distance is used as a negative z, held between the base depth (original plus
        // offset) and that depth minus _maximumZoomOut: base -10 and maximum 5 give -12 for a
        // distance of 12, -15 for 20 and -10 for 3.
        temporaryPosition.z = System.Math.Min(System.Math.Max(-ZoomOut(bottomLeft, topRight), _originalZ + state._offset.z - state._maximumZoomOut), temporaryPosition.z);

		// Camera zoom to follow
		temporaryPosition.x = afterPosition.x;
		temporaryPosition.y = afterPosition.y;
		afterPosition += (temporaryPosition - afterPosition) * state._smoothZoom;

		return afterPosition;
	}
	
	float CameraFov(CameraState state)
	{
		// Moves a _smoothZoom fraction from the current field of view: 0.1 from 60 toward 40 gives
		// 58, so states converge over several steps.
		return camera.fieldOfView + (state._fov - camera.fieldOfView) * state._smoothZoom;
    }

	// Zoom for many entity objects
	float ZoomOut(Vector3 bottomLeft, Vector3 topRight)
	{
		float scaleFov = 0.8f;
		float fovw = (float)System.Math.Atan(System.Math.Tan(0.5 * _currentState._fov * Mathf.Deg2Rad) * camera.aspect) * 2;
		
		// Height of the current camera bounds
		float height = topRight.y - bottomLeft.y;
		float width = topRight.x - bottomLeft.x;

		// Calculate the distance 
		float distance = height * 0.5f / (float)System.Math.Tan(_currentState._fov * Mathf.Deg2Rad * scaleFov * 0.5);
		distance = System.Math.Max (distance, width * 0.5f / (float)System.Math.Tan(fovw * scaleFov * 0.5));

		return distance;
	}

    /// <summary>
    /// Measures the view on the z = 0 plane and pushes the camera back inside the zone at the
    /// top-right, then at the bottom-left; if the view is wider than the zone, the second push
    /// wins.
    /// </summary>
    void LimitCameraPosition(Rect safeZone)
    {
        // ensure not seeing out of bounds
        Vector3 shift = Vector3.zero;
        Vector3 center = camera.WorldToViewportPoint(new Vector3(transform.position.x, transform.position.y, 0));
        Vector3 corner = camera.ViewportToWorldPoint(new Vector3(1, 1, center.z));

        shift.x = Mathf.Min(safeZone.xMax - corner.x, 0);
        shift.y = Mathf.Min(safeZone.yMax - corner.y, 0);
        transform.position += shift;

        shift = Vector3.zero;
        corner = camera.ViewportToWorldPoint(new Vector3(0, 0, center.z));
        shift.x = Mathf.Max(safeZone.xMin - corner.x, 0);
        shift.y = Mathf.Max(safeZone.yMin - corner.y, 0);
        transform.position += shift;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_safeZone.center, new Vector3(_safeZone.width, _safeZone.height, 1));
    }

    /// <summary>
    /// Reselecting the current state does nothing, so a running blend is not restarted. iTween
    /// calls OnLerpUpdate and OnLerpComplete on this GameObject by name.
    /// </summary>
    public void ChangeCameraState(CameraState cameraState, float timeForTransition, iTween.EaseType ease=iTween.EaseType.linear)
    {
        if (cameraState != _currentState)
        {
            _lastState = _currentState;
            _currentState = cameraState;
			_lastTimeChange = Time.timeSinceLevelLoad;
			_currentTimeForTransition = timeForTransition;

            Hashtable tweenParams = new Hashtable();
            tweenParams["time"] = timeForTransition;
            tweenParams["from"] = 0f;
            tweenParams["to"] = 1f;
            tweenParams["easetype"] = ease;
            tweenParams["onupdate"] = "OnLerpUpdate";
            tweenParams["oncomplete"] = "OnLerpComplete";
            _lerpTimeForTransition = 0f;

			iTween.ValueTo(gameObject, tweenParams);
		}
    }

    void PositionMustBeOnScreen(Vector3 position)
    {
        // Ensure that a position is visible on screen 
        Vector3 center = camera.WorldToViewportPoint(new Vector3(transform.position.x, transform.position.y, 0));
        Vector3 max = camera.ViewportToWorldPoint(new Vector3(1, 1, center.z));
        Vector3 min = camera.ViewportToWorldPoint(new Vector3(0, 0, center.z));

        Vector3 overlap = Vector3.zero;
        // Each overlap is position minus edge: with max.x 10 and the point at 12, the camera moves
        // 2 right and the point sits on the edge.
        if (position.x > max.x)
            overlap.x -= max.x - position.x;
        if (position.x < min.x)
            overlap.x -= min.x - position.x;
        if (position.y > max.y)
            overlap.y -= max.y - position.y;
        if (position.y < min.y)
            overlap.y -= min.y - position.y;

        transform.position += overlap;
    }

    void OnLerpUpdate(float f)
    {
        _lerpTimeForTransition = f;
    }

    void OnLerpComplete()
    {
        _lerpTimeForTransition = 1f;
    }
    
    #region Animator

    public void PlayEffect(string name, float delay)
	{
		if (_animator != null)
			_animator.Play(name, delay);
	}

    public void StopEffect()
	{
		if (_animator != null)
			_animator.Stop();
	}

    public void StopEffectImmediate()
	{
		if (_animator != null)
			_animator.StopImmediate();
	}
    
    #endregion

    #region Fade

    /// <summary>
    /// Covers the screen fully; ignoretimescale lets the fade run while time is paused, and _isFade
    /// records that the screen is covered.
    /// </summary>
    public void FadeOut(Color color, float time)
    {
        Texture2D texture;

        if (_fadeTextures.ContainsKey(color))
            texture = _fadeTextures[color];
        else
        {
            texture = iTween.CameraTexture(color);
            _fadeTextures.Add(color, texture);
        }

        iTween.CameraFadeSwap(texture);
        Hashtable hashtable = new Hashtable();
        hashtable["amount"] = 1;
        hashtable["time"] = time;
        hashtable["ignoretimescale"] = true;
        FadeUtils.instance.FadeTo(hashtable);
        _isFade = true;
	}

	public void FadeIn(Color color, float time)
	{
        Texture2D texture;

        if (_fadeTextures.ContainsKey(color))
            texture = _fadeTextures[color];
        else
        {
            texture = iTween.CameraTexture(color);
            _fadeTextures.Add(color, texture);
        }

        iTween.CameraFadeSwap(texture);

		// After a FadeOut this fades the cover away; otherwise FadeFrom starts fully covered in
		// the color and clears it.
		if (_isFade)
		{
			Hashtable hashtable = new Hashtable();
			hashtable["amount"] = 0;
			hashtable["time"] = time;
			hashtable["ignoretimescale"] = false;
			FadeUtils.instance.FadeTo(hashtable);
		}
		else
		{
			Hashtable hashtable = new Hashtable();
			hashtable["amount"] = 1;
			hashtable["time"] = time;
			hashtable["ignoretimescale"] = false;
			FadeUtils.instance.FadeFrom(hashtable);
		}
		_isFade = false;
	}
    #endregion

    public void ForcePosition(Vector3 target, bool forceVehicle = true)
    {
        // Depth is kept. With forceVehicle false, the move happens only with no state or one that
        // follows the vehicle.
        if (forceVehicle || _currentState == null || _currentState._vehicleWeight > 0f)
        {
            transform.position = new Vector3(target.x, target.y, transform.position.z);
        }
    }
    
}
