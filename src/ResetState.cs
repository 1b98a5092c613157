/*
 * Base for components that snapshot state on SaveAll and restore it on ResetAll through two static
 * events. Start saves once and subscribes; OnDestroy unsubscribes.
 */
using UnityEngine;

public class ResetState : MonoBehaviour
{
    public delegate void EventHandler();

    /// <summary>
    /// These are static, so they outlive any one component; the removal in OnDestroy keeps
    /// destroyed components from being invoked.
    /// </summary>
    public static event EventHandler saveRequest;
    public static event EventHandler resetRequest;

    public virtual void Start()
    {
        Save();
        saveRequest += new EventHandler(Save);
        resetRequest += new EventHandler(ResetSt);
    }

    void OnDestroy()
    {
        saveRequest -= new EventHandler(Save);
        resetRequest -= new EventHandler(ResetSt);
    }

    protected virtual void Save() { }

    protected virtual void ResetSt() { }

    public static void SaveAll()
    {
        // The event is null when nothing has subscribed.
        if (saveRequest != null)
        {
            saveRequest();
        }
    }

    public static void ResetAll()
    {
        if (resetRequest != null)
        {
            resetRequest();
        }
    }
}
