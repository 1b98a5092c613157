// Stand-in for RageSpline: a spline shape component that keeps its points and colours and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class RageSpline : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();
    public Color fillColor1 = Color.white, fillColor2 = Color.white, outlineColor1 = Color.black, outlineColor2 = Color.black;
    public int meshRefreshCount;

    public int GetPointCount() { return points.Count; }
    public Vector3 GetPosition(int index) { return points[index]; }
    public void SetPoint(int index, Vector3 position) { points[index] = position; }
    public void SetFillColor1(Color c) { fillColor1 = c; }
    public void SetFillColor2(Color c) { fillColor2 = c; }
    public void SetOutlineColor1(Color c) { outlineColor1 = c; }
    public void SetOutlineColor2(Color c) { outlineColor2 = c; }
    /// <summary>
    /// Only counts calls in this stub; RageSpline's RefreshMesh rebuilds the spline's mesh.
    /// </summary>
    public void RefreshMesh() { meshRefreshCount++; }
}
