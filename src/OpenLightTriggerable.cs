/*
 * Opens a 2D light when the trigger is entered. iTween drives a value from 0 to 1 over _time
 * seconds with the chosen easing, ignoring time scale. Each step lerps the light's radius, sweep
 * start and sweep size between their start and end fields.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Light2D))]
public class OpenLightTriggerable : Triggerable {

    public float _startRadius;
    public float _endRadius;
    public float _startSweepStart;
    public float _endSweepStart;
    public float _startSweepSize;
    public float _endSweepSize;
    public Color _startColor;
    public Color _endColor;

    public float _time;
    public iTween.EaseType _easeType;

    private bool _needToUpdate;
    private float _newValue;
    private Light2D _light2D;

    void Awake() {
        subscribeOn = true;
        subscribeOff = true;

        _light2D = GetComponent<Light2D>();
    }

    protected override void OnTriggerOn(Collider collider) {
        Hashtable h = new Hashtable();
        h.Add("time", _time);
        h.Add("easetype", _easeType);
        h.Add("from", 0);
        h.Add("to", 1);
        // iTween calls UpdateLight by name with each new value. UpdateLight only stores the value,
        // so Update does at most one light rebuild per frame.
        h.Add("onupdate", "UpdateLight");
        h.Add("ignoretimescale", true);
        iTween.ValueTo(this.gameObject, h);
        base.OnTriggerOn(collider);
    }

    protected override void OnTriggerOff(Collider collider) {
        base.OnTriggerOff(collider);
    }

    void Update() {
        if (_needToUpdate) {
            // The flag is set just for this rebuild and cleared right after it.
            _light2D.maxiIgnoreOptimizations = true;
            _light2D.lightRadius = Mathf.Lerp(_startRadius, _endRadius, _newValue);
            // The cast truncates: sizes going from 10 to 25 give 17 at 0.5, not 17.5.
            _light2D.sweepSize = (int)Mathf.Lerp(_startSweepSize, _endSweepSize, _newValue);
            _light2D.sweepStart = Mathf.Lerp(_startSweepStart, _endSweepStart, _newValue);
            _light2D.UpdateLight2D();
            _light2D.maxiIgnoreOptimizations = false;
            _needToUpdate = false;
        }
    }

    void UpdateLight(float v) {
        _newValue = v;
        _needToUpdate = true;
    }

    protected override void ResetSt() {
        base.ResetSt();
    }

    protected override void Save() {
        base.Save();
    }
}
