/*
 * Turns one two-sided page of a book by rotating it around Y with iTween, and shows one PageSide
 * or the other as the angle crosses 90 degrees. Flip can wait for a delay in a coroutine and
 * reports the end through a stored callback. Every side change goes through SetSideTop, which also
 * updates the owning Book's depth counters.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Page : MonoBehaviour {
    public delegate void OnFlipCompleteHandler();

    public PageSide leftSide;
    public PageSide rightSide;

    public Book book;

    public ReturnBookButton returnButton;

    /// <summary>
    /// Holds only one callback, so a new Flip replaces the callback of a flip still running.
    /// </summary>
    private OnFlipCompleteHandler _callback;

    private bool leftSideTop = true;

    private int _numberPage = -1;
    /// <summary>
    /// Searches book.pages once and caches the index. If the page is absent, the cache becomes -2,
    /// so later reads return -2 without searching again.
    /// </summary>
    public int numberPage {
        get {
            if (_numberPage == -1) {
                int i;
                for (i = 0; i < book.pages.Count && _numberPage == -1; i++) {
                    if (book.pages[i] == this) {
                        _numberPage = i;
                    }
                }
            }
            if (_numberPage == -1) {
                _numberPage = -2;
            }
            return _numberPage;
        }
    }

    void Awake() {
        leftSide.isLeftSide=true;
        rightSide.isLeftSide=false;
    }

    void Start() {
        leftSide.gameObject.SetActive(true);
        rightSide.gameObject.SetActive(false);
    }


    IEnumerator WaitAndFlip(bool forward, float delay, float time, OnFlipCompleteHandler callback) {
        // The delay is measured on the wall clock and checked once per frame, so time scale has no
        // effect on it.
        DateTime timeToShowNextElement = DateTime.Now.AddSeconds(delay);
        while (DateTime.Now < timeToShowNextElement) {
            yield return new WaitForEndOfFrame();
        }
        Flip(forward, 0, time, callback);
    }

    public void Flip(bool forward, float delay = 0, float time = 1f, OnFlipCompleteHandler callback = null) {
        _callback = callback;
        if (delay == 0f) {
            // Forward turns to 179.9 degrees and back turns to 0. OnFlipUpdate runs on every tween
            // step, so the shown side switches mid-turn.
            iTween.RotateTo(gameObject, iTween.Hash("y", forward ? 179.9f : 0, "onupdate", "OnFlipUpdate", "oncomplete", "OnFlipComplete", "time", time, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad));
        } else {
            StartCoroutine(WaitAndFlip(forward, delay, time, callback));
        }
    }

    public void HalfFlip(float time = 1f) {
        iTween.RotateTo(gameObject, iTween.Hash("y", 30f, "oncomplete", "OnHalfFlipHalfComplete", "oncompleteparams", time, "time", time / 2f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInOutQuad));
    }

    void OnHalfFlipHalfComplete(float time) {
        iTween.RotateTo(gameObject, iTween.Hash("y", 0f, "time", time / 2f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBounce));
    }

    void OnFlipUpdate() {
        if (transform.eulerAngles.y < 90f) {
            SetSideTop(true);
        } else {
            SetSideTop(false);
        }
    }

    void OnFlipComplete() {
        OnFlipUpdate(); // il peut y avoir une légère erreur au début du flip qui ferait que la page top reste celle avec la portion fixe

        if (_callback != null) {
            _callback();
        }
    }

    public void SetSideTop(bool left, bool force = false) {
        // Skips the PageSide calls when nothing changes, because each call shifts the Book depth
        // counters; force re-applies them anyway.
        if (left != leftSideTop || force) {
            leftSide.SetFlippingSide(left);
            rightSide.SetFlippingSide(!left);
            leftSideTop = left;
        }
    }

}
