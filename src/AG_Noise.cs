/*
 * Fills every sample of each audio buffer with pseudo-random noise in [-1, 1), continuing one
 * integer sequence per instance across buffers.
 */
using UnityEngine;

public class AG_Noise : MonoBehaviour
{
    private static int init = 307;
    /// <summary>
    /// Each new instance multiplies the shared static as it is created, so instances start from
    /// different seeds.
    /// </summary>
    private int ag_seed = init *= 1319;
    
    public void OnAudioFilterRead(float[] data, int channels)
    {
        int s = ag_seed;
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = ((s & 0x7fffffff) - 0x40000000) * 1.0f / 0x40000000;
            s = s * 0x19FB4787 + 0x16D1B86B;            
        }
        ag_seed = s;
    }
}
