// Stand-in for iTweenEvent: a named, inspector-configured iTween call on its object, played on Start or by Play().
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { MoveTo, MoveFrom, RotateTo, ScaleTo, ScaleFrom, ValueTo, FadeTo, ShakePosition }

    public string tweenName = "";
    public bool playAutomatically = true;
    public float delay;
    public TweenType type;
    public Dictionary<string, object> Values = new Dictionary<string, object>();

    public static iTweenEvent GetEvent(GameObject go, string name)
    {
        foreach (iTweenEvent e in go.GetComponents<iTweenEvent>()) if (e.tweenName == name) return e;
        // Null when no event has the name; the real iTweenEvent.GetEvent throws an
        // ArgumentException instead.
        return null;
    }

    public void Start()
    {
        if (playAutomatically) Play();
    }

    public void Play()
    {
        var h = new Hashtable();
        foreach (var kv in Values) h[kv.Key] = kv.Value;
        if (!h.Contains("name")) h["name"] = tweenName;
        if (delay > 0) h["delay"] = delay + (h.Contains("delay") ? System.Convert.ToSingle(h["delay"]) : 0f);
        typeof(iTween).GetMethod(type.ToString(), new[] { typeof(GameObject), typeof(Hashtable) }).Invoke(null, new object[] { gameObject, h });
    }

    public void Stop()
    {
        iTween.StopByName(gameObject, Values.TryGetValue("name", out object n) ? n as string : tweenName);
    }
}
