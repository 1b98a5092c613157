/*
 * Types a TextMesh out one character at a time when triggered, then plays nextLine, so linked
 * lines form a chain. Static OnStart fires with the delay and the character total of the remaining
 * chain. OnStop fires when a line without nextLine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent(typeof(TextMesh))]
public class ProgressiveText : Triggerable {
	
	public ProgressiveText nextLine;
		
	public float delay = 0.1f;
	public bool hideBefore = true;
	
	public bool ignoreTimeScale = false;

    public int totalChars {
        // Counts this line plus every following one: 5 characters followed by a 7-character line
        // give 12.
        get { return _text.Length + (nextLine != null ? nextLine.totalChars : 0); }
    }

	private string _text;
	private TextMesh _textMesh;
	
	int _counter;
	bool _isAppearing;

    void Awake() {
        subscribeOn = true;
        subscribeOff = false;
        _textMesh = GetComponent<TextMesh>();
    }

    void Start() {
        // The text is read before the object is hidden right after.
        _text = _textMesh.text;

        if (hideBefore) {
            gameObject.SetActive(false);
        }
    }

    protected override void OnTriggerOn(Collider collider) {
        Play();
    }

    public void Play() {
        if (_isAppearing) {
            return;
        }

        if (OnStart != null) {
            OnStart(delay, totalChars);
        }

        _isAppearing = true;
        // The object is activated first, since a coroutine cannot start on an inactive object;
        // this also reveals a line hidden by hideBefore.
        gameObject.SetActive(true);
        _textMesh.text = string.Empty;
        _counter = 0;

        if (ignoreTimeScale) {
            StartCoroutine(RepeatAddLetter());
        }
        else {
            // This path uses scaled time: the first letter comes after 0.05 seconds, then one
            // every delay. The coroutine path uses wall-clock time instead.
            InvokeRepeating("AddLetter", 0.05f, delay);
        }
    }
	
	void AddLetter(){
		if(_counter < _text.Length){
			_textMesh.text += _text[_counter];
			_counter++;
		}
		else{
            if (!ignoreTimeScale) {
                CancelInvoke("AddLetter");
            }
            
			_isAppearing = false;
			if(nextLine != null){
				nextLine.Play();
			}
            else if (OnStop != null) {
                OnStop();
            }
		}
	}

    IEnumerator RepeatAddLetter() {
        while (_isAppearing) {
            DateTime timeToShowNextElement = DateTime.Now.AddSeconds(delay);
            while (DateTime.Now < timeToShowNextElement) {
                yield return new WaitForEndOfFrame();
            }

            AddLetter();
        }
    }

    public static event OnStartHandler OnStart;
    public static event OnStopHandler OnStop;

    public delegate void OnStartHandler(float delay, int total);
    public delegate void OnStopHandler();
}
