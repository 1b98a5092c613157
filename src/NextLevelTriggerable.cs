/*
 * On first entry, loads the scene named in _forceLevel, or the next level when _forceLevel is null
 * or empty.
 */
using UnityEngine;

public class NextLevelTriggerable : Triggerable {

	public string _forceLevel;

	private bool _lock;
	private float _timeToFadeOut;

	void Awake() {
		subscribeOn = true;
        subscribeOff = false;
		_lock = false;
	}

	protected override void OnTriggerOn(Collider collider) {
		if(!_lock){
			if(!string.IsNullOrEmpty(_forceLevel))
				Application.LoadLevel(_forceLevel);
			else
				LevelsManager.Instance.LoadNextLevel();
			// _lock stops later entries from requesting another load before the scene changes.
			_lock = true;
		}
	}
}
