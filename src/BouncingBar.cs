/*
 * Trigger marker whose orientation Bouncing reads to choose the axis it flips.
 */
using UnityEngine;

public class BouncingBar : MonoBehaviour
{
	public enum Orientation { Vertical, Horizontal }
    public Orientation orientation;
}
