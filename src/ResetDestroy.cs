/*
 * Destroys its GameObject on every reset request and saves nothing.
 */
using UnityEngine;

public class ResetDestroy : ResetState
{
    protected override void ResetSt()
    {
        Destroy(gameObject);
    }
}
