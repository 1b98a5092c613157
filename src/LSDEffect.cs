/*
 * Animates the chromatic aberration of the LSDImageEffect on the main camera with iTween.
 * EnableLSDEffect eases it from its current value to effectLoopTime's first target,
 * effectMaxValue. TweenToMin and TweenToMax then chain forever between min and max, each leg
 * taking half of effectLoopTime (2 s with the default 4). DisableLSDEffect eases it to 0 and then
 * turns the effect off.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(LSDImageEffect))]
public class LSDEffect : MonoBehaviour
{
    public float effectMinValue = 10f;
    public float effectMaxValue = 20f;
    public float effectLoopTime = 4f;
    private Hashtable _tweenTable;
    private LSDImageEffect _imgEffect;

    void Awake()
    {
        _imgEffect = Camera.main.GetComponent<LSDImageEffect>();
        _tweenTable = new Hashtable();
        _tweenTable.Add("name","waves");
        // The leg time is read only here, so later changes to effectLoopTime have no effect.
        // ignoretimescale keeps the tween running at time scale 0.
        _tweenTable.Add("time",effectLoopTime/2f);
        _tweenTable.Add("ignoretimescale",true);
        _tweenTable.Add("easetype",iTween.EaseType.easeInOutSine);
        _tweenTable.Add("onupdate","UpdateVignetting");
    }

    public void EnableLSDEffect()
    {
        _imgEffect.enabled = true;
        // Every tween shares the name "waves". Stopping it first keeps two tweens from driving the
        // value at once, and starting from the current value avoids a jump.
        iTween.StopByName(gameObject, "waves");
        _tweenTable["from"] = _imgEffect._chromaticAberration;
        _tweenTable["to"] = effectMaxValue;
        _tweenTable["oncomplete"] = "TweenToMin";
        iTween.ValueTo(gameObject, _tweenTable);
    }

    public void DisableLSDEffect()
    {
        iTween.StopByName(gameObject, "waves");
        _tweenTable["from"] = _imgEffect._chromaticAberration;
        _tweenTable["to"] = 0f;
        _tweenTable["oncomplete"] = "DestroyVignetting";
        iTween.ValueTo(gameObject, _tweenTable);
    }

    void DestroyVignetting()
    {
        _imgEffect.enabled = false;
    }

    void UpdateVignetting(float value)
    {
        _imgEffect.enabled = true;
        _imgEffect._chromaticAberration = value;
    }

    void TweenToMin()
    {
        _tweenTable["from"] = effectMaxValue;
        _tweenTable["to"] = effectMinValue;
        _tweenTable["oncomplete"] = "TweenToMax";
        iTween.ValueTo(gameObject, _tweenTable);
    }

    void TweenToMax()
    {
        _tweenTable["from"] = effectMinValue;
        _tweenTable["to"] = effectMaxValue;
        _tweenTable["oncomplete"] = "TweenToMin";
        iTween.ValueTo(gameObject, _tweenTable);
    }
}
