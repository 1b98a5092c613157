/*
 * Options panel where three checkboxes pick QualityManager's quality level. Awake ticks the box
 * matching the current level and hooks each box's change event. Checking a box starts a coroutine
 * that shows the loading object, waits about 0.2 s, applies the level and hides the indicator
 * about 0.1 s later.
 */
using UnityEngine;
using System;
using System.Collections;

public class QualityInterface : MonoBehaviour
{
    public UICheckbox fast;
    public UICheckbox medium;
    public UICheckbox good;
    public GameObject loading;

    void Awake()
    {
        loading.SetActive(false);
        QualityManager.Quality q = QualityManager.instance.quality;
        fast.isChecked = (q == QualityManager.Quality.Fast);
        medium.isChecked = (q == QualityManager.Quality.Medium);
        good.isChecked = (q == QualityManager.Quality.Good);
        fast.onStateChange += new UICheckbox.OnStateChange(OnFastChange);
        medium.onStateChange += new UICheckbox.OnStateChange(OnMediumChange);
        good.onStateChange += new UICheckbox.OnStateChange(OnGoodChange);
    }

    private void OnFastChange(bool state)
    {
        // Unchecking reports false and is ignored, so only the box being turned on picks the
        // level.
        if (state)
        {
            StartCoroutine(WaitAndChangeQuality(QualityManager.Quality.Fast));
        }
    }

    private void OnMediumChange(bool state)
    {
        if (state)
        {
            StartCoroutine(WaitAndChangeQuality(QualityManager.Quality.Medium));
        }
    }

    private void OnGoodChange(bool state)
    {
        if (state)
        {
            StartCoroutine(WaitAndChangeQuality(QualityManager.Quality.Good));
        }
    }

    private IEnumerator WaitAndChangeQuality(QualityManager.Quality quality) 
    {
        // Waits use wall-clock DateTime rather than game time and yield at frame end, so the
        // loading object is drawn before the quality switch happens.
        DateTime qualityChangeTime = DateTime.Now.AddSeconds(0.2f);
        loading.SetActive(true);
        while (System.DateTime.Now < qualityChangeTime) yield return new WaitForEndOfFrame();
        QualityManager.instance.quality = quality;
        DateTime loadingHideTime = DateTime.Now.AddSeconds(0.1f);
        while (System.DateTime.Now < loadingHideTime) yield return new WaitForEndOfFrame();
        loading.SetActive(false);     
    }
}
