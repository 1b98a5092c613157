/*
 * Plays camera effects in three forms: a plain clip on the legacy Animation component, a named
 * three-phase sequence of start, repeating middle and stop clips, or an iTween event found on the
 * same GameObject. Play waits the requested delay in a coroutine, then RealPlay cancels whatever
 * is running and picks a sequence by name, falling back to a plain clip. Stop sets a shared flag
 * that ends a repeating clip after its current cycle, while StopImmediate cancels everything at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraAnimator : MonoBehaviour 
{
    [System.Serializable]
    public class ComplexCameraAnimation
    {
        public string name;
        public AnimationClip startAnimation;
		public AnimationClip middleAnimation;
		public AnimationClip stopAnimation;
	}
	
	/// <summary>
	/// CameraDirector.FixedUpdate adds this to the camera position each physics step; nothing in
	/// this class writes it.
	/// </summary>
	public Vector3 _offsetAnimtation;
	public ComplexCameraAnimation[] _complexCameraAnimation;
	ComplexCameraAnimation _currentComplexAnimation;
	bool _stop;

	iTweenEvent _currentITweenEvent;
	
	public void Play(string animationName, float delay = 0)
	{
		StartCoroutine(IntroduceDelay(animationName, delay));
	}

	IEnumerator IntroduceDelay(string animationName, float delay)
	{
		yield return new WaitForSeconds(delay);
		RealPlay(animationName);
	}

	void RealPlay(string animationName)
	{
		StopImmediate();
		
		// i ends at Length when no sequence matches, which selects the plain clip branch; with
		// names Shake and Zoom, asking for Zoom stops at 1.
		int i = 0;
		if (_complexCameraAnimation != null)
		{
			for (; i < _complexCameraAnimation.Length; i++)
			{
				if (_complexCameraAnimation[i].name == animationName)
					break;
			}
		}
		
		if (_complexCameraAnimation != null && i < _complexCameraAnimation.Length)
		{
			_currentComplexAnimation = _complexCameraAnimation[i];
			StartCoroutine("LaunchComplexAnimation");
		}
		else
		{
			animation.Play(animationName);
			StartCoroutine("WaitToStopAnimation", animationName);
		}
	}

	public void PlayITween(string animationName)
	{
		StopImmediate();
		_currentITweenEvent = iTweenEvent.GetEvent(gameObject, animationName);
		if (_currentITweenEvent != null)
			_currentITweenEvent.Play();
	}

	public void Stop()
	{
		_stop = true;
		if (_currentITweenEvent != null)
			_currentITweenEvent.Stop();
	}

	public void StopImmediate()
	{
		// Only coroutines started by name can be stopped this way, as these two are.
		StopCoroutine("WaitToStopAnimation");
		StopCoroutine("LaunchComplexAnimation");
		animation.Stop();
		if (_currentITweenEvent != null)
			_currentITweenEvent.Stop();
		_stop = false;
	}
	
	IEnumerator WaitToStopAnimation(string animationName)
	{
		do
        {
			// Waits one clip length per pass. A clip that neither loops nor ping-pongs ends after
			// one pass; otherwise passes repeat until Stop sets _stop.
			yield return new WaitForSeconds(animation[animationName].clip.length);
			if (animation[animationName].clip.wrapMode != WrapMode.Loop && animation[animationName].clip.wrapMode != WrapMode.PingPong)
				break;
		}
		while (!_stop);
		animation.Stop();
		_stop = false;
	}
	
	IEnumerator LaunchComplexAnimation()
	{
		animation.Play(_currentComplexAnimation.startAnimation.name);
		// Each wait uses the clip just played.
		yield return new WaitForSeconds(_currentComplexAnimation.startAnimation.length);
		animation.Play(_currentComplexAnimation.middleAnimation.name);
		do
        {
			yield return new WaitForSeconds(_currentComplexAnimation.middleAnimation.length);
			if (_currentComplexAnimation.middleAnimation.wrapMode != WrapMode.Loop && _currentComplexAnimation.middleAnimation.wrapMode != WrapMode.PingPong)
				break;
		}
		while (!_stop);
		animation.Stop();
		animation.Play(_currentComplexAnimation.stopAnimation.name);
		yield return new WaitForSeconds(_currentComplexAnimation.stopAnimation.length);
		_stop = false;
	}
}
