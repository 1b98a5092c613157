/*
 * Adds a scene on top of the current one, by name or by build index, in either Awake or Start and
 * optionally after a delay. A static list shared by all instances records loads in progress, so a
 * second instance skips a load that is already running or whose marker object already exists. When
 * nameGameObject is given, that object is looked up after loading and kept in loadedObject. A
 * reboot resets the shared list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LoadSceneAdditive : MonoBehaviour
{
	public string name;
	public int index;
	public string nameGameObject;
	public float delay;
	public bool onStart;

    public GameObject LoadedObject { get { return loadedObject; } }
    public GameObject loadedObject;

    /// <summary>
    /// Holds the index as text for loads by index (for example, 3 becomes "3") and nameGameObject
    /// for loads by name. It is static, so every instance in every scene shares it.
    /// </summary>
    private static List<string> _loadingInProgress = new List<string>();

    public bool _loadAsync = false;

    void Awake()
    {
        RebootButton.OnReboot += HandleReboot;
        
        // onStart chooses Start over Awake. A zero delay loads at once; any other value waits that
        // many seconds first.
        if (!onStart)
        {
            if (delay == 0f)
            {
                Load();
            }
            else
            {
                StartCoroutine(WaitAndLoad());
            }   
        }
    }

	void Start()
	{
		if (onStart)
		{
            if (delay == 0f)
            {
                Load();
            }
            else
            {
                StartCoroutine(WaitAndLoad());
            }  
		}
	}

    void Load()
    {
        if (_loadAsync)
        {
            StartCoroutine(LoadSceneAsync());
        }
        else
        {
            LoadScene();
        }
    }

    IEnumerator WaitAndLoad()
    {
        yield return new WaitForSeconds(delay);

        Load();
    }

    void HandleReboot()
    {
        RebootButton.OnReboot -= HandleReboot;
        // The list is replaced rather than cleared; every instance reads the static field, so all
        // of them see the new empty list.
        _loadingInProgress = new List<string>();
    }

    IEnumerator LoadSceneAsync()
    {
        // Loads when no marker object is named and this index is not already loading, or when the
        // named marker object is absent and not already loading.
        if ((string.IsNullOrEmpty(nameGameObject) && !_loadingInProgress.Contains(index + string.Empty)) ||
            (!GameObject.Find(nameGameObject) && !_loadingInProgress.Contains(nameGameObject)))
        {
            if (string.IsNullOrEmpty(name))
            {
                _loadingInProgress.Add(index + string.Empty);
                AsyncOperation op = Application.LoadLevelAdditiveAsync(index);
                
                yield return op;
                // Removing the key once the operation completes lets instances waiting below
                // continue.
                _loadingInProgress.Remove(index + string.Empty);
            }
            else
            {
                _loadingInProgress.Add(nameGameObject);
                AsyncOperation op = Application.LoadLevelAdditiveAsync(name);

                yield return op;
                _loadingInProgress.Remove(nameGameObject);
            }
        }

        if (!string.IsNullOrEmpty(nameGameObject))
        {
            // A load of the same scene started by another instance is waited for.
            while (_loadingInProgress.Contains(nameGameObject))
            {
                yield return null;
            }
            loadedObject = GameObject.Find(nameGameObject);
            yield return null;
        }
    }

    void LoadScene()
    {
        // Uses the same test as LoadSceneAsync, but the load here is synchronous and records no
        // key in the shared list.
        if ((string.IsNullOrEmpty(nameGameObject) && !_loadingInProgress.Contains(index + string.Empty)) ||
            (!GameObject.Find(nameGameObject) && !_loadingInProgress.Contains(nameGameObject)))
        {
            if (string.IsNullOrEmpty(name))
            {
                Application.LoadLevelAdditive(index);
            }
            else
            {
                Application.LoadLevelAdditive(name);
            }
        }

        if (!string.IsNullOrEmpty(nameGameObject))
        {
            loadedObject = GameObject.Find(nameGameObject);
        }
    }
}
