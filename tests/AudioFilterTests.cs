/*
 * Runs the game's audio filters directly on hand-made buffers: a biquad low-pass, a noise source,
 * a stereo crossfade mixer and looping music layers, each fed through OnAudioFilterRead the way
 * the audio thread would feed it. Buffers are interleaved by channel and changed in place, so each
 * check reads back the array it passed in.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AudioFilterTests
{
	// The engine's audio thread hands each filter its buffer.
	static float[] Read(MonoBehaviour filter, int channels, params float[] data)
	{
		// Reflection reaches the handler whether it is public or not. The filter writes into data
		// itself, which is why the same array is returned.
		filter.GetType().GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Invoke(filter, new object[] { data, channels });
		return data;
	}

	[Fact]
	public void LowPassKeepsASteadySignalStopsTheHighestFrequencyAndPassesAllOutsideItsRange()
	{
		Host.Fresh();
		AG_Biquad filter = Host.Make<AG_Biquad>("filter");
		filter.Calculate_Coefficient_LowPass(1f, 1000f, 0.707f);
		// 2000 samples of 1 give the filter time to settle. A low-pass keeps a constant signal, so
		// the last sample should be 1 to three decimals.
		Assert.Equal(1f, Read(filter, 1, Enumerable.Repeat(1f, 2000).ToArray())[1999], 3);
		// Alternating +1 and −1 is the highest frequency a buffer can hold. Past the first 1000
		// settling samples, every output must stay within 0.01 of zero.
		float[] highest = Read(filter, 1, Enumerable.Range(0, 2000).Select(i => i % 2 == 0 ? 1f : -1f).ToArray());
		Assert.InRange(highest.Skip(1000).Max(Math.Abs), 0f, 0.01f);

		// With the cutoff at 30000, the three samples are expected back exactly, not just close.
		filter.Calculate_Coefficient_LowPass(1f, 30000f, 0.707f);
		Assert.Equal(new[] { 0.5f, -0.25f, 1f }, Read(filter, 1, 0.5f, -0.25f, 1f));
	}

	[Fact]
	public void LowPassFiltersEachChannelOfAStereoBufferOnItsOwn()
	{
		Host.Fresh();
		AG_Biquad filter = Host.Make<AG_Biquad>("filter");
		filter.Calculate_Coefficient_LowPass(1f, 1000f, 0.707f);
		// A steady left channel beside a silent right one.
		float[] stereo = Read(filter, 2, Enumerable.Range(0, 4000).Select(i => i % 2 == 0 ? 1f : 0f).ToArray());
		// Index 3998 is the last left sample and 3999 the last right one. A filter state shared
		// across channels would pull the silent right side toward the left's 1.
		Assert.Equal(1f, stereo[3998], 3);
		Assert.Equal(0f, stereo[3999], 3);
	}

	[Fact]
	public void NoiseIsEvenlySpreadDiffersBetweenInstancesAndCarriesOnAcrossBuffers()
	{
		Host.Fresh();
		AG_Noise first = Host.Make<AG_Noise>("first"), second = Host.Make<AG_Noise>("second");
		// 4096 zeros are 2048 stereo frames that the noise fills. Values spread evenly over −1..1
		// average 0 and have an RMS of 1/√3 ≈ 0.577, which the 0.53–0.63 band brackets.
		float[] a = Read(first, 2, new float[4096]);
		Assert.All(a, v => Assert.InRange(v, -1f, 1f));
		Assert.InRange(a.Average(), -0.05f, 0.05f);
		Assert.InRange(Math.Sqrt(a.Average(v => v * v)), 0.53, 0.63);
		// A second buffer from the same instance must differ, so the sequence carries on. Another
		// instance must differ too, so the two don't share a sequence.
		Assert.NotEqual(a, Read(first, 2, new float[4096]));
		Assert.NotEqual(a, Read(second, 2, new float[4096]));
	}

	[Fact]
	public void StereoMixerFoldsItsLayersIntoBothChannelsAndCrossfadesAtEqualPower()
	{
		Host.Fresh();
		AG_StereoMixer mixer = Host.Make<AG_StereoMixer>("mixer");
		// Frames (1, 0.5) and (−1, 0.25): with the default crossfade and gain, each frame's first
		// sample goes to both channels.
		Assert.Equal(new[] { 1f, 1f, -1f, -1f }, Read(mixer, 2, 1f, 0.5f, -1f, 0.25f));

		mixer.gain_global = 2f;
		mixer.setCrossFadeValue(0.5f);
		float[] half = Read(mixer, 2, 1f, 0.5f);
		// At crossfade 0.5 both layers get √0.5, so the frame (1, 0.5) becomes 2 × (1 + 0.5) ×
		// √0.5 ≈ 2.12 in both channels.
		Assert.Equal(2f * 1.5f * Mathf.Sqrt(0.5f), half[0], 4);
		Assert.Equal(half[0], half[1]);

		// 3 is clamped to 1, which leaves only the second layer: 2 × 0.5 = 1.
		mixer.setCrossFadeValue(3f);
		Assert.Equal(1f, mixer.cross_fade_value);
		float[] right = Read(mixer, 2, 1f, 0.5f);
		Assert.Equal(1f, right[0], 4);
		Assert.Equal(1f, right[1], 4);
	}

	[Fact]
	public void MusicLayersAddUpWithTheirGainOffsetAndLoop()
	{
		Host.Fresh();
		AudioClip clip = new AudioClip("layer", 2f, 4);
		clip.SetData(new[] { 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f }, 0);
		AGp_Music looped = new AGp_Music(clip, 4, 1), once = new AGp_Music(clip, 4, 1);
		// Offset −2 starts the second layer two samples into the buffer, and its 0.5 gain halves
		// its samples.
		looped.start(true, 0f, 0);
		once.set_gain(0.5f);
		once.start(false, 0f, -2);

		float[] buffer = new float[6];
		looped.OnAudioFilterRead(buffer, 1);
		once.OnAudioFilterRead(buffer, 1);
		// The layers add into the buffer: looped gives 1..6, and once gives 0, 0, 0.5, 1, 1.5, 2.
		Assert.Equal(new[] { 1f, 2f, 3.5f, 5f, 6.5f, 8f }, buffer);

		buffer = new float[6];
		looped.OnAudioFilterRead(buffer, 1);
		once.OnAudioFilterRead(buffer, 1);
		// Looped plays 7 and 8, then wraps to 1..4. Once plays 2.5, 3, 3.5, 4 from samples 5–8,
		// then ends and adds 0.
		Assert.Equal(new[] { 9.5f, 11f, 4.5f, 6f, 3f, 4f }, buffer);
		Assert.True(looped.isPlaying());
		Assert.False(once.isPlaying());

		// After stop(0f), nothing is added at all.
		looped.stop(0f);
		buffer = new float[6];
		looped.OnAudioFilterRead(buffer, 1);
		Assert.Equal(new float[6], buffer);
		Assert.False(looped.isPlaying());
	}
}
