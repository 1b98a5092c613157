using UnityEngine;

public class AG_Biquad : MonoBehaviour {
	
	public float b0 = 0.1f;
	public float b1;
	public float b2;
	
	public float a1 = -0.9f;
	public float a2;
	
	float x1;
	float y1;
	float x2;
	float y2;

	public float sample_rate = 44100.0f;

	// algorythm parameters for simplicity
	private static float kDenorm = 1e-20f;
	
	public void Calculate_Coefficient_LowPass( float gain, float freq, float qfactor)
	{
		// Outside 1 Hz to Nyquist (22050 Hz at 44100) the filter becomes a pass-through: b0 = 1
		// and every other coefficient is 0.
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
		// qfactor must be non-zero. A Q of 0.707 gives a flat (Butterworth) response.
		float alpha = sin0 * 0.5f / qfactor;
		
		// Every coefficient is divided by a0, so the recursion below assumes a0 = 1.
		float a0 = 1 + alpha;
		b0 = gain * (1 - cos0) * 0.5f / a0;
		b1 = gain * (1 - cos0)        / a0;
		b2 = gain * (1 - cos0) * 0.5f / a0;
		a1 =       -2 * cos0        / a0;
		a2 =        (1 - alpha)     / a0;

	}
	
	
	public void OnAudioFilterRead(float[] data, int channels) {
		for( int i=0; i < data.Length; ++i) {
			//calc biquad
			float input = data[i];
			float output = b0 * input + b1 * x1 + b2 * x2 - a1 * y1 - a2 * y2;
			
			// Because denormal number can make unity crash
			output += kDenorm;
			output -= kDenorm;
			
			// Move data
			x2 = x1;
			x1 = input;
			
			y2 = y1;
			y1 = output;
			
			data[i] = output;
		}
	}
}
