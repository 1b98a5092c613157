/*
 * Saves and restores the enabled flag of one assigned component; componentToReset must be set
 * before Start saves it.
 */
using UnityEngine;

public class ResetComponentEnable : ResetState
{
    public MonoBehaviour componentToReset;

    private bool _activeState;

    protected override void Save()
    {
        _activeState = componentToReset.enabled;
    }

    protected override void ResetSt()
    {
        componentToReset.enabled = _activeState;
    }
}
