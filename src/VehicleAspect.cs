/*
 * Paints every RageSpline under the object with one colour, on both fills and outlines, through
 * the VehicleColor setter. Through the ResetState hooks it saves the main vehicle's colour on Save
 * and reapplies it on ResetSt.
 */
using UnityEngine;

public class VehicleAspect : ResetState
{
    [SerializeField]
    private Color _vehicleColor = Color.black;
    private RageSpline[] _splines;
    /// <summary>
    /// Static, so it is one value shared by all instances; only the object that is
    /// VehicleStructure.Instance writes it.
    /// </summary>
    private static Color _colorSave;
    
    public Color VehicleColor { get { return _vehicleColor; } set { _vehicleColor = value; if (_splines != null) { foreach (RageSpline spline in _splines) { if (spline != null) { spline.SetFillColor1(_vehicleColor); spline.SetFillColor2(_vehicleColor); spline.SetOutlineColor1(_vehicleColor); spline.SetOutlineColor2(_vehicleColor); spline.RefreshMesh();}}}}}		
    void Start () 
    {
	}
	
	void Awake () 
    {
        _splines = GetComponentsInChildren<RageSpline>();
        // Reassigning the field runs the setter, which paints the splines now that _splines is
        // cached.
        VehicleColor = _vehicleColor;
        base.Start();
	}

    protected override void Save()
    {
        //Save level current color
        if (VehicleStructure.Instance.gameObject == this.gameObject)
        {
            _colorSave = _vehicleColor;
        }
        base.Save();
    }

    protected override void ResetSt()
    {
        VehicleColor = _colorSave;
        base.ResetSt();
    }
}
