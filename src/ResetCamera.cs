/*
 * On reset, snaps CameraDirector back to the camera state captured at the last save, with zero
 * duration and linear easing.
 */
using UnityEngine;

[RequireComponent(typeof(CameraDirector))]
public class ResetCamera : ResetState 
{
    private CameraState _state;
    private CameraDirector _director;

    public override void Start()
    {
        // Fetched before base.Start because that calls Save, which reads _director.
        _director = GetComponent<CameraDirector>();
        base.Start();
    }

    protected override void Save()
    {
        _state = _director._currentState;
    }

    protected override void ResetSt()
    {
        _director.ChangeCameraState(_state, 0, iTween.EaseType.linear);
    }
}
