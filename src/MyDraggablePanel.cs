/*
 * Scrolls a UIDraggablePanel horizontally to the spot that centers a given x, either at once or
 * with an iTween value tween. It also finds the centerer's child to step to next or previous.
 * Panel positions are the negation of the x they center. During a tween the UICenterOnChild is
 * disabled so it does not pull the panel. MoveComplete turns it back on, clears isMoving and calls
 * the optional callback.
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(UIDraggablePanel))]
public class MyDraggablePanel : MonoBehaviour 
{
	public enum KindOfClosest
	{
		ClosestAbsolute,
		ClosestBefore,
		ClosestAfter
	}
	public delegate void MoveCompleteHandler();

	public float timeMove = .5f;
	public UICenterOnChild centerer;
	private Transform _centererTransform;
	private Transform _transform;

	private UIDraggablePanel draggablePanel;

	private MoveCompleteHandler _callback;

	/// <summary>
	/// Pending destination in panel coordinates (the negated child x), used by MoveClosest while a
	/// move runs.
	/// </summary>
	private float _currentTarget;
	public bool isMoving {get; private set;}

	private void Awake()
	{
		draggablePanel = GetComponent<UIDraggablePanel>();
		_centererTransform = centerer.transform;
		_transform = transform;
	}

	public void MoveTo(float target, MoveCompleteHandler callback=null, bool ignoreTimeScale=true, float speed = 1f, iTween.EaseType easeType = iTween.EaseType.easeInOutQuad)
	{
		// With the panel disabled nothing moves and the callback is not called.
		if(!draggablePanel.enabled) return;

		if(speed == 0f)
		{
			centerer.enabled = false;
			// Moves by the gap to -target: from x=-100 toward target 300 the delta is
			// 100-300=-200, ending at -300.
			draggablePanel.MoveRelative(new Vector3(-transform.localPosition.x - target, 0f));
			centerer.enabled = true;
			if(callback != null) callback();
		}
		else
		{
			// A running tween on this object is cancelled, and its callback is replaced below
			// without being called.
			iTween.Stop(gameObject);
			centerer.enabled = false;

			isMoving = true;
			_currentTarget = -target;

			Hashtable htable = new Hashtable();
			htable.Add ("from", transform.localPosition.x);
			htable.Add ("to", -target);
			// Duration grows with the square root of the distance: from x=0 to target 400 it is
			// sqrt(400)/100 = 0.2 s at speed 1.
			htable.Add ("time", Mathf.Sqrt(Mathf.Abs(transform.localPosition.x + target)) / 100f / speed);
			htable.Add ("ignoretimescale", true);
			htable.Add ("onupdate", "MoveUpdate");
			htable.Add ("oncomplete", "MoveComplete");
			htable.Add ("easetype", easeType);
			
			_callback = callback;
			
			iTween.ValueTo(gameObject, htable);
		}
	}

	public void MoveNext()
	{
		MoveClosest(KindOfClosest.ClosestAfter);
	}
	
	public void MovePrevious()
	{
		MoveClosest(KindOfClosest.ClosestBefore);
	}
	
	private void MoveClosest(KindOfClosest kindOfClosest)
	{
		float refPos;
		if(isMoving)
		{
			// During a tween the pending target is the reference, so repeated presses step past it
			// instead of choosing the same child again.
			refPos = _currentTarget;
		}
		else
		{
			refPos = _transform.localPosition.x;
		}
		Transform closest = GetClosest(refPos, kindOfClosest);
		if(closest != null)
		{
			MoveTo(closest.localPosition.x, null, true, 1, iTween.EaseType.easeOutQuad);
		}
	}

	
	public Transform GetClosest(KindOfClosest kindOfClosest)
	{
		return GetClosest(_transform.localPosition.x, kindOfClosest);
	}
	
	private Transform GetClosest(float refPos, KindOfClosest kindOfClosest)
	{
		Transform closest = null;
		float closestDistance = float.MaxValue;
		for (int i = 0, count = _centererTransform.childCount; i < count; i ++)
		{
			Transform child = _centererTransform.GetChild(i);
			
			// refPos is a panel position, so this is the child's offset from the centered point:
			// children at 0, 300 and 600 with the panel at -300 give -300, 0 and 300.
			float distance = child.localPosition.x + refPos;
			if (kindOfClosest == KindOfClosest.ClosestBefore)
			{
				distance = -distance;
			}
			else if(kindOfClosest == KindOfClosest.ClosestAbsolute)
			{
				distance = Mathf.Abs(distance);
			}
			// Before and after keep only strictly positive distances, so the centered child is
			// skipped: in that example ClosestAfter picks 600 and ClosestBefore picks 0; null if
			// none qualifies.
			if (distance > 0 || kindOfClosest == KindOfClosest.ClosestAbsolute)
			{
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closest = child;
				}
			}
		}
		return closest;
	}

	private void MoveUpdate(float value)
	{
		// Moves by the difference so the panel sits exactly at the tweened value.
		draggablePanel.MoveRelative(new Vector3(-base.transform.localPosition.x + value, 0f));
	}

	private void MoveComplete()
	{
		centerer.enabled = true;
		
		isMoving = false;
		
		if(_callback != null) _callback();
	}
	
}
