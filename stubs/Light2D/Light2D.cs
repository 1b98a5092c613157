// Stand-in for the Light2D plugin: a 2D light component that keeps its shape values and counts its rebuilds; draws nothing.
using UnityEngine;

public class Light2D : MonoBehaviour
{
    public float lightRadius = 1f;
    public int sweepSize = 360;
    public float sweepStart;
    public bool maxiIgnoreOptimizations;
    public int updateCount;

    public void UpdateLight2D() { updateCount++; }
}
