/*
 * Restores whether its GameObject is active when ResetState requests a reset, taking a new
 * activeSelf snapshot on each save request.
 */
using UnityEngine;

public class ResetActiveState : ResetState
{
    public ActivableTriggerable _initializer;

    private bool _activeState;

    /// <summary>
    /// Left empty so the base Start neither saves nor subscribes a second time; Awake subscribes
    /// instead.
    /// </summary>
    public override void Start()
    {
    }

    void Awake()
    {
        saveRequest += new EventHandler(Save);
        resetRequest += new EventHandler(ResetSt);

        // The initial snapshot is taken here only when no ActivableTriggerable is assigned or
        // attached; otherwise _activeState stays false until Init or a save request sets it.
        if (_initializer == null && GetComponent<ActivableTriggerable>() == null)
        {
            Init();
        }
    }

    public void Init()
    {
        _activeState = gameObject.activeSelf;
    }

    protected override void Save()
    {
        _activeState = gameObject.activeSelf;
    }

    protected override void ResetSt()
    {
        gameObject.SetActive(_activeState);
    }
}
