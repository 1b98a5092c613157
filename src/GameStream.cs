/*
 * Streams content bundles listed in an XML manifest, one after another, and tracks which of them
 * have loaded. Start reads the manifest and then runs StoryLoader. StoryLoader polls each frame;
 * whenever _readyToLoad is set, it asks NextBundle for a name and runs LoadBundle. LoadBundle's
 * success callback, OnBundleLoaded, raises RequirementIsReady once every needed bundle is in
 * _loadedBundle. DownloadScene lets a caller push one scene's bundle ahead, which replaces any
 * bundle download in flight. Atlas textures follow a parallel path through DownloadAtlasInside,
 * LoadAtlas, NextAtlas and AtlasLoader, with their own maps and ready flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads content bundles and atlas textures one at a time and raises RequirementIsReady once every
/// bundle listed in _neededBundles has loaded.
/// </summary>
public class GameStream : MonoBehaviour
{
	private GameStreamData _data;

	/// <summary>
	/// Returns the live map keyed by bundle name, not a copy; LoadBundle clears it before adding,
	/// so it holds at most one entry.
	/// </summary>
	public Dictionary<string, WWW> LoadingBundle
	{
		get { return _loadingBundle; }
	}

	public Dictionary<string, WWW> LoadingAtlas
	{
		get { return _loadingAtlas; }
	}

	/// <summary>
	/// Holds the manifest's _bundles keys in dictionary enumeration order; NextBundle indexes into
	/// this array rather than the dictionary.
	/// </summary>
	private string[] _bundlesToLoad;
	/// <summary>
	/// Names are added in the order their downloads succeeded, and NextBundle resumes its scan
	/// after the last entry.
	/// </summary>
	private List<string> _loadedBundle = new List<string>();
	private Dictionary<string, WWW> _loadingBundle = new Dictionary<string, WWW>();

	private Dictionary<string, Texture> _loadedAtlas = new Dictionary<string, Texture>();
	public Dictionary<string, WWW> _loadingAtlas = new Dictionary<string, WWW>();

	/// <summary>
	/// LoadBundle clears this when it starts a download and sets it again when the download ends,
	/// so StoryLoader runs one bundle download at a time.
	/// </summary>
	private bool _readyToLoad = true;
	private bool _readyToLoadAtlas = true;

	private bool _requirementReady = false;
	public bool RequirementReady
	{
		get { return _requirementReady; }
	}

	public static event System.Action RequirementIsReady;

	private static GameStream _instance;
	/// <summary>
	/// Returns the scene's GameStream, or creates one on a new GameObject; a created instance runs
	/// its own Start and so reads the manifest.
	/// </summary>
	public static GameStream Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameStream)) as GameStream;
				if(_instance == null)
				{
					GameObject singletonObject = new GameObject("GameStream");
					_instance = singletonObject.AddComponent<GameStream>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reads the manifest that lies beside the bundles, then streams the bundles.
	/// </summary>
	IEnumerator Start()
	{
		WWW request = new WWW("./GameStreamData.xml");
		yield return request;

		_data = SerializationUtils.LoadXMLData<GameStreamData>(request.text);
		_data.RemoveFilesPaths();
		_bundlesToLoad = new List<string>(_data._bundles.Keys).ToArray();
		// DownloadScene, IsLoadedScene, GetBundle and the loaders all read _data, so they can only
		// be used once this point has been reached.
		StartCoroutine(StoryLoader());
	}

	private IEnumerator LoadBundle(string name, System.Action<string, bool> callback)
	{
		// A request for a bundle that is already downloading waits on the existing WWW rather than
		// starting a second one, and reports its outcome to this caller's callback.
		if(_loadingBundle.ContainsKey(name))
		{
			WWW currentRequest = _loadingBundle[name];
			yield return currentRequest;
			if(string.IsNullOrEmpty(currentRequest.error))
			{
				if(callback != null)
				{
					callback(name, true);
				}
			}
			else
			{
				if(callback != null)
				{
					callback(name, false);
				}
			}
		}
		else
		{
			// Only one bundle download is kept at a time: any other in-flight request is disposed
			// and dropped from the map before the new one starts.
			if(_loadingBundle.Count > 0)
			{
				foreach(KeyValuePair<string, WWW> kvp in _loadingBundle)
				{
					kvp.Value.Dispose();
				}
				_loadingBundle.Clear();
			}

			// Keeps StoryLoader from starting the next bundle until this one finishes, whether it
			// loads or fails.
			_readyToLoad = false;
			WWW request = WWW.LoadFromCacheOrDownload("./" + name + ".unity3d", 0);

			_loadingBundle.Add(name, request);

			yield return request;

			// Removed after completion so the next LoadBundle call does not treat this name as
			// still downloading; a newer download that replaced this one keeps its entry.
			_loadingBundle.Remove(name);

			if(string.IsNullOrEmpty(request.error))
			{
				AssetBundle bundle = request.assetBundle;

				// Recording the name here stops NextBundle from returning it again and is what
				// IsAllNeededBundleLoaded checks.
				_loadedBundle.Add(name);
				if(callback != null)
				{
					callback(name, true);
				}
				_readyToLoad = true;
			}
			else
			{
				if(callback != null)
				{
					callback(name, false);
				}
				// StoryLoader goes on unless a newer download replaced this one.
				_readyToLoad = _loadingBundle.Count == 0;
			}
		}
	}

	/// <summary>
	/// Fires RequirementIsReady at most once, on the first successful load that completes the set
	/// of needed bundles.
	/// </summary>
	void OnBundleLoaded(string bundle, bool success)
	{
		if(success && !_requirementReady && IsAllNeededBundleLoaded())
		{
			_requirementReady = true;
			if(RequirementIsReady != null)
			{
				RequirementIsReady();
			}
		}
	}

	/// <summary>
	/// Returns true when every key of _neededBundles is in _loadedBundle. With no needed bundles it
	/// is true at once, so the event fires on the first successful load.
	/// </summary>
	bool IsAllNeededBundleLoaded()
	{
		foreach(KeyValuePair<string, List<string>> kvp in _data._neededBundles)
		{
			if(!_loadedBundle.Contains(kvp.Key))
			{
				return false;
			}
		}

		return true;
	}

	private IEnumerator StoryLoader()
	{
		yield return null;

		// The loop ends when the loaded count reaches the needed and general bundle counts added
		// together; for example, 2 needed and 5 general keys need 7 entries.
		while(_loadedBundle.Count < _data._neededBundles.Count + _data._bundles.Count)
		{
			if(_readyToLoad)
			{
				string bundle = NextBundle();
				// StartCoroutine runs LoadBundle up to its first yield, so the flag is already
				// down by the next check. Downloads started by DownloadScene also lower the flag,
				// which pauses this loop until they end.
				StartCoroutine(LoadBundle(bundle, OnBundleLoaded));
			}
 			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Finds the bundle that lists the scene; a match in _bundles overrides one in _neededBundles.
	/// If that bundle is loaded, the callback gets the scene name; otherwise LoadBundle reports
	/// with the bundle name. A scene that no bundle lists never gets a callback.
	/// </summary>
	public void DownloadScene(string scene, System.Action<string, bool> callback)
	{
		KeyValuePair<string, List<string>> bundle = new KeyValuePair<string, List<string>>(string.Empty, null);
		bool haveScene = false;
		foreach(KeyValuePair<string, List<string>> kvp in _data._neededBundles)
		{
			if(kvp.Value.Contains(scene))
			{
				haveScene = true;
				bundle = kvp;
			}
		}
		foreach(KeyValuePair< string, List<string>> kvp in _data._bundles)
		{
			if(kvp.Value.Contains(scene))
			{
				haveScene = true;
				bundle = kvp;
			}
		}

		if(haveScene)
		{
			if(_loadedBundle.Contains(bundle.Key))
			{
				if(callback != null)
				{
					callback(scene, true);
				}
			}
			else
			{
				StartCoroutine(LoadBundle(bundle.Key, callback));
			}
		}
	}

	/// <summary>
	/// Returns the first unloaded needed bundle. Otherwise it scans _bundlesToLoad circularly from
	/// the last loaded name, and returns an empty string once all are loaded.
	/// </summary>
	private string NextBundle()
	{
		foreach(KeyValuePair<string, List<string>> kvp in _data._neededBundles)
		{
			if(!_loadedBundle.Contains(kvp.Key))
			{
				return kvp.Key;
			}
		}

		int index = 0;
		string lastBundle = string.Empty;
		if(_loadedBundle.Count > 0)
		{
			lastBundle = _loadedBundle[_loadedBundle.Count - 1];
		}

		// If the last loaded name is not in the array, for example a needed bundle, index ends at
		// Length and the modulo below wraps the scan to entry 0. Example: with [A,B,C] and B
		// loaded last, index is 1 and the scan checks B, C, then A.
		for(index = 0; index < _bundlesToLoad.Length ; ++index)
		{
			if(_bundlesToLoad[index] == lastBundle)
			{
				break;
			}
		}

		if(index > _bundlesToLoad.Length)
		{
			index = 0;
		}

		for(int i = index; i < index + _bundlesToLoad.Length; ++i)
		{
			if(!_loadedBundle.Contains(_bundlesToLoad[i % _bundlesToLoad.Length]))
			{
				return _bundlesToLoad[i % _bundlesToLoad.Length];
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Uses the same lookup as DownloadScene, and returns false for a scene that no bundle lists.
	/// </summary>
	public bool IsLoadedScene(string scene)
	{
		string bundle = string.Empty;

		bool haveScene = false;
		foreach(KeyValuePair<string, List<string>> kvp in _data._neededBundles)
		{
			if(kvp.Value.Contains(scene))
			{
				haveScene = true;
				bundle = kvp.Key;
			}
		}
		foreach(KeyValuePair< string, List<string>> kvp in _data._bundles)
		{
			if(kvp.Value.Contains(scene))
			{
				haveScene = true;
				bundle = kvp.Key;
			}
		}

		if(haveScene)
		{
			return _loadedBundle.Contains(bundle);
		}

		return false;
	}

	/// <summary>
	/// Returns the name of the bundle that lists the scene, with _bundles taking precedence, or an
	/// empty string when none lists it.
	/// </summary>
	public string GetBundle(string scene)
	{
		string bundle = string.Empty;
		
		bool haveScene = false;
		foreach(KeyValuePair<string, List<string>> kvp in _data._neededBundles)
		{
			if(kvp.Value.Contains(scene))
			{
				bundle = kvp.Key;
			}
		}
		foreach(KeyValuePair< string, List<string>> kvp in _data._bundles)
		{
			if(kvp.Value.Contains(scene))
			{
				bundle = kvp.Key;
			}
		}

		return bundle;
	}

	/// <summary>
	/// Hands back the cached texture at once; otherwise LoadAtlas fetches it and calls the callback
	/// later.
	/// </summary>
	public void DownloadAtlasInside(string atlas, System.Action<Texture, bool> callback)
	{
		if(_loadedAtlas.ContainsKey(atlas))
		{
			if(callback != null)
			{
				callback(_loadedAtlas[atlas], true);
			}
		}
		else
		{
			StartCoroutine(LoadAtlas(atlas, callback));
		}
	}

	private IEnumerator LoadAtlas(string atlas, System.Action<Texture, bool> callback)
	{
		// Uses the same wait-on-existing pattern as LoadBundle, reporting the texture of the
		// shared request.
		if(_loadingAtlas.ContainsKey(atlas))
		{
			WWW currentRequest = _loadingAtlas[atlas];
			yield return currentRequest;
			if(string.IsNullOrEmpty(currentRequest.error))
			{
				if(callback != null)
				{
					callback(currentRequest.texture, true);
				}
			}
			else
			{
				if(callback != null)
				{
					callback(currentRequest.texture, false);
				}
			}
		}
		else
		{
			// Other in-flight atlas requests are disposed but stay in the map until the Clear
			// below.
			if(_loadingAtlas.Count > 0)
			{
				foreach(KeyValuePair<string, WWW> kvp in _loadingAtlas)
				{
					kvp.Value.Dispose();
				}
			}

			_readyToLoadAtlas = false;
			// Waits half a second of real time, unaffected by Time.timeScale, before the request
			// starts.
			float startTime = Time.realtimeSinceStartup;
			while(Time.realtimeSinceStartup - startTime < 0.5f)
			{
				yield return new WaitForEndOfFrame();
			}
			// The atlas string is used directly as the URL.
			WWW request = new WWW(atlas);

			_loadingAtlas.Add(atlas, request);

			yield return request;

			// Empties the whole map, not only this atlas's entry.
			_loadingAtlas.Clear();

			if(string.IsNullOrEmpty(request.error))
			{
				AssetBundle bundle = request.assetBundle;

				_loadedAtlas.Add(atlas, request.texture);

				if(callback != null)
				{
					callback(request.texture, true);
				}
			}
			else
			{
				if(callback != null)
				{
					callback(request.texture, false);
				}
			}

			// The request is disposed only after the callbacks, so they run while it is still
			// open.
			request.Dispose();
			_readyToLoadAtlas = true;
		}
	}

	/// <summary>
	/// Starts after the last key enumerated from _loadedAtlas and returns the next unloaded atlas
	/// in _atlasTextures order, wrapping round; an unknown last key restarts at entry 0. Example:
	/// with [X,Y,Z] and only X loaded, it returns Y.
	/// </summary>
	private string NextAtlas()
	{
		int index = 0;
		string lastAtlas = string.Empty;

		foreach(KeyValuePair<string, Texture> kvp in _loadedAtlas)
		{
			lastAtlas = kvp.Key;
		}

		for(index = 0; index < _data._atlasTextures.Count; ++index)
		{
			if(_data._atlasTextures[index] == lastAtlas)
			{
				break;
			}
		}

		if(index >= _data._atlasTextures.Count)
		{
			index = 0;
		}

		for(int i = index; i < index + _data._atlasTextures.Count; ++i)
		{
			if(!_loadedAtlas.ContainsKey(_data._atlasTextures[i % _data._atlasTextures.Count]))
			{
				return _data._atlasTextures[i % _data._atlasTextures.Count];
			}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Polls like StoryLoader but for atlases, with no callback, and ends once _loadedAtlas holds
	/// as many entries as _atlasTextures.
	/// </summary>
	private IEnumerator AtlasLoader()
	{
		yield return null;
		
		while(_data._atlasTextures.Count > _loadedAtlas.Count)
		{
			if(_readyToLoadAtlas)
			{
				string atlas = NextAtlas();
				StartCoroutine(LoadAtlas(atlas, null));
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
