/*
 * Plays the iTween events named in animations in turn, one per Chain call. StartChain rewinds to
 * the first, and running past the end logs an error and restarts.
 */
using UnityEngine;

public class AnimationChain : MonoBehaviour {
	
	public string[] animations;
	
	private int index = 0;
	
	public AnimationChain(){}
	
	private void StartChain(){
		index = 0;
	}
	
	private void Chain(){
		if(index >= animations.Length){
			Debug.LogError("The animation chain is not well constructed. There must be a Chain on the last animation. Reinitializing chain.");
			index = 0;
		}
		
		iTweenEvent tweenEvent = iTweenEvent.GetEvent(gameObject, animations[index]);
		tweenEvent.Play();
		
		index++;
	}
}
