/*
 * Runs a biquad low-pass filter over the audio that Unity passes through this component in
 * OnAudioFilterRead. Until Calculate_Coefficient_LowPass is called, the defaults give y = 0.1x +
 * 0.9y1, a one-pole smoother whose gain at DC is 0.1 / (1 - 0.9) = 1.
 */
using UnityEngine;

public class AG_Biquad : MonoBehaviour {
	
	public float b0 = 0.1f;
	public float b1;
	public float b2;
	
	public float a1 = -0.9f;
	public float a2;
	
	// One history per channel, since the channels' samples come interleaved.
	float[] x1 = new float[0];
	float[] y1 = new float[0];
	float[] x2 = new float[0];
	float[] y2 = new float[0];

	public float sample_rate = 44100.0f;

	// algorythm parameters for simplicity
	private static float kDenorm = 1e-20f;
	
	/// <summary>
	/// A frequency above half the sample rate or below 1 Hz sets a passthrough (output equals
	/// input). Otherwise all coefficients are divided by a0, so the filter loop needs no a0 term.
	/// </summary>
	public void Calculate_Coefficient_LowPass( float gain, float freq, float qfactor)
	{
		if (freq > (sample_rate/2.0f) || freq < 1.0f)
		{
			b0 = 1.0f;
			b1 = 0.0f;
			b2 = 0.0f;
			a1 = 0.0f;
			a2 = 0.0f;
			return ;
		}
		
		float w0 = 2.0f * Mathf.PI * freq / sample_rate;
		float sin0 = Mathf.Sin(w0);
		float cos0 = Mathf.Cos(w0);
		float alpha = sin0 * 0.5f / qfactor;
		
		float a0 = 1 + alpha;
		b0 = gain * (1 - cos0) * 0.5f / a0;
		b1 = gain * (1 - cos0)        / a0;
		b2 = gain * (1 - cos0) * 0.5f / a0;
		a1 =       -2 * cos0        / a0;
		a2 =        (1 - alpha)     / a0;

	}
	
	
	public void OnAudioFilterRead(float[] data, int channels) {
		// Resizing also clears the history, so a change in channel count restarts the filter from
		// silence.
		if( x1.Length != channels) {
			x1 = new float[channels];
			y1 = new float[channels];
			x2 = new float[channels];
			y2 = new float[channels];
		}
		for( int i=0; i < data.Length; ++i) {
			//calc biquad
			int c = i % channels;
			float input = data[i];
			float output = b0 * input + b1 * x1[c] + b2 * x2[c] - a1 * y1[c] - a2 * y2[c];
			
			// Because denormal number can make unity crash
			output += kDenorm;
			output -= kDenorm;
			
			// Move data
			x2[c] = x1[c];
			x1[c] = input;
			
			y2[c] = y1[c];
			y1[c] = output;
			
			data[i] = output;
		}
	}
}
