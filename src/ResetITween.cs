/*
 * Remembers whether the named iTween event was running at save time and, on reset, plays or stops
 * it to match.
 */
using UnityEngine;

[RequireComponent(typeof(iTweenEvent))]
public class ResetITween : ResetState
{
    public string _eventNameToSave;

    private iTweenEvent _iTweenEvent;
    private bool _isPlaying;

    public override void Start()
    {
        _iTweenEvent = iTweenEvent.GetEvent(gameObject, _eventNameToSave);
        base.Start();
    }

    protected override void Save()
    {
        _isPlaying = false;
        // Any iTween on the object with a matching type that is running sets the flag; if none is
        // found, the flag stays false.
        foreach (var tween in GetComponents<iTween>())
        {
            _isPlaying |= tween.type == _eventNameToSave && tween.isRunning;
        }
    }

    protected override void ResetSt()
    {
        if (_isPlaying)
        {
            _iTweenEvent.Play();
        }
        else
        {
            _iTweenEvent.Stop();
        }
    }
}
