/*
 * Tracks a fade level that ramps linearly between 0 and 1 at a rate set by FadeIn or FadeOut.
 * Update advances it once per frame, and it is reported squared for an equal-power curve. The ramp
 * starts from the current level, so callers use SetFadeValue first when they need a fixed starting
 * point.
 */
using UnityEngine;

public class AGp_Fade {
    public enum FadeState {
        up,
        down,
        fade_in,
        fade_out,
        not_started
    }

    private float velocity = 0.0f;
    private float value_ = 0.0f;
    
    public FadeState fade_state = FadeState.not_started;
    
    public AGp_Fade()
    {
    }
    
    // Used to compute an "equal power" fade in/out
    public float GetFadeValue() {
        return value_ * value_;
    }
    
    // pass the equal power value instead of linear value
    public void SetFadeValue(float _value) {
        value_ = Mathf.Sqrt(_value);
    }

    public void NoFadeIn () {
        value_ = 1.0f;
        fade_state = FadeState.up;
    }

    public void NoFadeOut () {
        value_ = 0.0f;
        fade_state = FadeState.down;
    }

    public void FadeIn (float duration)
    {
        if (duration == 0.0f) {
            NoFadeIn();
        } else {
            fade_state = FadeState.fade_in;
            // Velocity is level per second: a 2-second fade moves 0.5 per second, about 0.0083 per
            // frame at 60 fps.
            velocity = 1.0f / duration;
        }
    }

    public void FadeOut (float duration)
    {
        if (duration == 0.0f) {
            NoFadeOut();
        } else {
            fade_state = FadeState.fade_out;
            velocity = 1.0f / duration;
        }
    }

    public void Update ()
    {
        if (fade_state == FadeState.fade_in) {
	        value_ += velocity * Time.deltaTime;
            // Going through NoFadeIn clamps an overshoot to exactly 1 and ends the fade.
            if (value_ >= 1.0f) {
		        NoFadeIn ();
            }
        } else if (fade_state == FadeState.fade_out) {
            value_ -= velocity * Time.deltaTime;
            if (value_ <= 0.0f) {
                NoFadeOut();
            }
        }
    }
}
