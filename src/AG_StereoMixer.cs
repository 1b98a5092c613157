/*
 * Folds each interleaved stereo pair into one mono value, weighting the two channels by layer
 * gains and a global gain, and writes that value back to both channels; setCrossFadeValue sets the
 * layer gains.
 */
using UnityEngine;

public class AG_StereoMixer : MonoBehaviour
{
    // Temporary tuning constants
    public float gain_global = 1.0f;
    public float gain_layer_1 = 1.0f;
    public float gain_layer_2;


    public float cross_fade_value;

    void OnAudioFilterRead(float[] data, int channels)
    {
        if (channels != 2)
        {
            Debug.LogError("Stereo mixer must be used by the StereoMixer.");
        }
        int len = data.Length;
        for (int i = 0; i < len; i += 2)
        {
            data[i] = gain_global * (data[i] * gain_layer_1 + data[i + 1] * gain_layer_2);
            data[i + 1] = data[i];
        }        
    }

    public void setCrossFadeValue(float f)
    {
        cross_fade_value = Mathf.Clamp(f, 0, 1); 

        // Equal-power crossfade: 0 gives gains (1, 0), 0.5 gives about (0.71, 0.71) and 1 gives
        // (0, 1).
        float ang = cross_fade_value * Mathf.PI / 2;
        gain_layer_1 = Mathf.Cos(ang);
        gain_layer_2 = Mathf.Sin(ang);
    }
}
