/*
 * Follows a vehicle FX manager: fires On when it enters a listed state while off, and Off when it
 * leaves those states while on.
 */
using System.Collections.Generic;
using UnityEngine;

using VFXState = VehicleFXManager.FXState;

public class VehicleFXStateTrigger : TriggerTR
{
	public List<VFXState> _fxStates;
    public VehicleFXManager _vehicleFXManager;

    #region MonoBehaviour
    void OnEnable()
    {
        // Without a manager there is nothing to follow, so the component removes itself at once.
        if (_vehicleFXManager == null)
        {
            DestroyImmediate(this);
            return;
        }

        _vehicleFXManager.ChangingStateListeners += ChangeState;    
    }

    void OnDisable(){
        if (_vehicleFXManager != null)
            _vehicleFXManager.ChangingStateListeners -= ChangeState;    
    }
    #endregion

    void ChangeState(VFXState state)
    {
        if (isOn && ! _fxStates.Contains(state))
            TriggerOff(null);
        else if (!isOn && _fxStates.Contains(state) )
            TriggerOn(null);
    }
}
