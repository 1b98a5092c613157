/*
 * Spawns copies of a follower at this position at random intervals and moves each copy along an
 * iTweenPath with one shared tween hash. Spawning is scheduled when the component is enabled and
 * cancelled when it is disabled.
 */
using UnityEngine;
using System.Collections;

public class PathFollower : MonoBehaviour {
	public iTweenPath _path;
	
	public GameObject _follower;
	public float _randomSpawnFrom;
	public float _randomSpawnTo;
	public float _time;
	
	private Hashtable _hash;
	
	public iTween.LoopType _loopType;
	public bool _pingPongInfinity;
	
	void Awake () {
		// Sets the prefab's lifetime to match the path length in time. A single run lasts _time. A
		// finite ping-pong lasts twice that, so with _time 3 the lifetime is 6. Loops last
		// forever.
		LifeTimeLimited limit = _follower.GetComponent<LifeTimeLimited>();
		if (limit != null) {
			switch (_loopType) {
				case iTween.LoopType.none:{
					limit._lifeTime = _time;
					}break;
				case iTween.LoopType.loop:{
					limit._lifeTime = Mathf.Infinity;
					}break;
				case iTween.LoopType.pingPong:{
					if (_pingPongInfinity){
						limit._lifeTime = Mathf.Infinity;
					} else {
						limit._lifeTime = _time * 2f;
					}
					}break;
			}
			
		}
		_hash = new Hashtable();
		_hash["path"] = _path.nodes.ToArray();
		_hash["movetopath"] = false;
		_hash["orienttopath"] = true;
		_hash["time"] = _time;
		_hash["easetype"] = iTween.EaseType.linear;
		_hash["looptype"] = _loopType;
	}
	
	void OnEnable () {
		Invoke("Spawn", _randomSpawnFrom);
	}
	
	void OnDisable () {
		CancelInvoke ("Spawn");
	}

	void Spawn () {
		if (enabled){
			GameObject newGO = (GameObject)Instantiate (_follower, transform.position, transform.rotation);
			iTween.MoveTo(newGO, _hash);
			Invoke("Spawn", Random.Range(_randomSpawnFrom, _randomSpawnTo));
		}
	}
}
