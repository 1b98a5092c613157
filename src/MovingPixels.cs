/*
 * Moves the object in whole-cell jumps along a list of moves, each played as an iTween value tween
 * from 0 to its cell count. Each time the tweened value passes an integer, the object jumps by
 * cellSize in the move's direction. When a move completes, the next one plays, and after the last
 * the sequence restarts only for LoopType.loop. Enabling starts at move 0 if startAutomatically;
 * disabling stops the tweens and calls Clean. Init, Clean and MoveBy are virtual hooks for
 * subclasses.
 */
using UnityEngine;

public class MovingPixels : MonoBehaviour
{
	[System.Serializable]
	public class Move
	{
		public enum Direction
		{
			Up,
			Down,
			Right,
			Left
		}
		public int number;
		public Direction direction;
	}
	public Move[] moves;
	private Move _currentMove;
	/// <summary>
	/// Whole cells already moved in the current move; compared with the floored tween value to find
	/// new steps.
	/// </summary>
	private int _currentTweenIntValue;
	
	public float cellSize = 1f;
	public bool startAutomatically = true;
	public bool isLocal = true;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public iTween.LoopType loopType = iTween.LoopType.loop;
	public float speed = 1f;

	private Transform _transform;

	private void Awake()
	{
		_transform = GetComponent<Transform>();
	}

	private void OnEnable()
	{
		if(startAutomatically)
		{
			Play(0);
		}
	}

	private void OnDisable()
	{
		Stop();
	}

	protected virtual void Init()
	{

	}

	protected virtual void Clean()
	{

	}

	public void Play(int index = 0)
	{
		// Init runs only when a pass starts at move 0, including each loop restart.
		if(index == 0)
		{
			Init();
		}
		if(moves != null && index < moves.Length)
		{
			_currentMove = moves[index];
			_currentTweenIntValue = 0;
			// The tween is driven by speed rather than a fixed time, so longer moves last longer;
			// the move's index is passed on to OnTweenComplete.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", (float)_currentMove.number, "speed", speed, "onupdate", "OnTweenUpdate", "oncomplete", "OnTweenComplete", "oncompleteparams", index, "easetype", easeType));
		}
		else
		{
			Debug.LogError("Trying to play a MovingPixel at an index out of bound.");
		}
	}

	public void Stop()
	{
		iTween.Stop(gameObject);
		Clean();
	}

	protected virtual void MoveBy(int nbCells, Move.Direction direction)
	{
		// Works in local or world space according to isLocal, jumping whole cells with no
		// in-between positions.
		Vector3 position = isLocal ? _transform.localPosition : _transform.position;

		switch (direction)
		{
		case Move.Direction.Up:
			position.y += cellSize * nbCells;
			break;
		case Move.Direction.Down:
			position.y -= cellSize * nbCells;
			break;
		case Move.Direction.Right:
			position.x += cellSize * nbCells;
			break;
		case Move.Direction.Left:
			position.x -= cellSize * nbCells;
			break;
		}

		if(isLocal)
		{
			_transform.localPosition = position;
		}
		else
		{
			_transform.position = position;
		}
	}

	private void OnTweenUpdate(float value)
	{
		// For a 3-cell move, values 0.4, 1.7 and 3.0 give 0, then 1, then 2 new cells; a frame
		// that skips several integers catches up in one jump.
		int cellsToMove = Mathf.FloorToInt(value) - _currentTweenIntValue;
		if(cellsToMove > 0)
		{
			MoveBy(cellsToMove, _currentMove.direction);
			_currentTweenIntValue += cellsToMove;
		}
	}

	private void OnTweenComplete(int index)
	{
		// After the last move only LoopType.loop restarts from move 0; any other loop type ends
		// the sequence.
		if(index + 1 < moves.Length)
		{
			Play(index + 1);
		}
		else if(loopType == iTween.LoopType.loop)
		{
			Play(0);
		}
	}
}
