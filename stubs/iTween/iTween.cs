// Stand-in for iTween: a component on the tweened object that moves its value over time with easing and sends its callbacks by message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// A subset of iTween's ease types: the real enum also has quart, quint, circ, back, spring,
    /// punch and the other bounce and elastic curves, which cannot be named here.
    /// </summary>
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, linear, easeOutBounce, easeOutElastic }
    public enum LoopType { none, loop, pingPong }

    public string type, method, _name;
    public bool isRunning;

    Hashtable args;
    float time, speed = -1, delay, elapsed, lastReal;
    bool started, stopped, reverse, isLocal, ignoreTimeScale;
    EaseType ease;
    LoopType loop;
    float[] from, to;
    object valueKind;
    Vector3[] path;
    Vector3 origin;
    static GameObject cameraFade;
    static Texture2D cameraFadeTexture;

    public static Hashtable Hash(params object[] pairs)
    {
        var h = new Hashtable();
        // An odd trailing argument is dropped and a repeated key keeps its last value; real iTween
        // logs an error and returns null for an odd count, and its Hashtable.Add throws on a
        // repeated key.
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveTo(GameObject go, Hashtable h) { Launch(go, h, "move", "to"); }
    public static void MoveFrom(GameObject go, Hashtable h) { Launch(go, h, "move", "from"); }
    public static void RotateTo(GameObject go, Hashtable h) { Launch(go, h, "rotate", "to"); }
    public static void ScaleTo(GameObject go, Hashtable h) { Launch(go, h, "scale", "to"); }
    public static void ScaleFrom(GameObject go, Hashtable h) { Launch(go, h, "scale", "from"); }
    public static void ScaleBy(GameObject go, Vector3 amount, float time) { Launch(go, Hash("amount", amount, "time", time), "scale", "by"); }
    public static void ValueTo(GameObject go, Hashtable h) { Launch(go, h, "value", "to"); }
    public static void FadeTo(GameObject go, Hashtable h) { Launch(go, h, "fade", "to"); }
    public static void ShakePosition(GameObject go, Hashtable h) { Launch(go, h, "shake", "position"); }

    public static void MoveUpdate(GameObject go, Vector3 position, float time)
    {
        Transform t = go.transform;
        t.position = Vector3.Lerp(t.position, position, time > 0 ? Time.deltaTime / time : 1f);
    }

    public static float FloatUpdate(float current, float target, float speed)
    {
        // The step is capped at the whole gap, so the value never passes target; iTween's
        // FloatUpdate adds diff * speed * deltaTime with no cap and can overshoot.
        return current + (target - current) * Mathf.Min(1f, speed * Time.deltaTime);
    }

    public static void Stop(GameObject go)
    {
        foreach (iTween t in go.GetComponents<iTween>()) t.Kill();
    }

    public static void StopByName(GameObject go, string name)
    {
        foreach (iTween t in go.GetComponents<iTween>()) if (t._name == name) t.Kill();
    }

    public static GameObject CameraFadeAdd()
    {
        // Only an empty named object is made and kept; real iTween gives it a GUITexture showing a
        // black full-screen texture.
        if (cameraFade == null) cameraFade = new GameObject("iTween Camera Fade");
        return cameraFade;
    }

    public static Texture2D CameraTexture(Color color)
    {
        // A 1x1 texture that is only named after the color, never filled with it; iTween's
        // CameraTexture makes a screen-sized texture filled with the color.
        var tex = new Texture2D(1, 1);
        tex.name = "CameraFade " + color;
        return tex;
    }

    /// <summary>
    /// The texture is only stored and nothing draws it, whereas iTween sets it on the fade object's
    /// GUITexture.
    /// </summary>
    public static void CameraFadeSwap(Texture2D texture) { cameraFadeTexture = texture; }

    static iTween Launch(GameObject go, Hashtable h, string type, string method)
    {
        iTween t = go.AddComponent<iTween>();
        h = h == null ? new Hashtable() : (Hashtable)h.Clone();
        t.args = h; t.type = type; t.method = method;
        t._name = h["name"] as string;
        t.time = h.Contains("time") ? ToFloat(h["time"]) : 1f;
        if (h.Contains("speed")) t.speed = ToFloat(h["speed"]);
        t.delay = h.Contains("delay") ? ToFloat(h["delay"]) : 0f;
        t.ease = Parse(h["easetype"], EaseType.easeOutExpo);
        t.loop = Parse(h["looptype"], LoopType.none);
        t.isLocal = h["islocal"] is bool l && l;
        t.ignoreTimeScale = h["ignoretimescale"] is bool i && i;
        t.lastReal = Time.realtimeSinceStartup;
        if (method == "from") { t.Begin(); t.Apply(0f); }
        return t;
    }

    static T Parse<T>(object o, T fallback) where T : struct
    {
        if (o is T e) return e;
        return o is string s && Enum.TryParse(s, true, out T r) ? r : fallback;
    }

    static float ToFloat(object o) { return Convert.ToSingle(o); }

    static float[] ToFloats(object o)
    {
        if (o is Vector3 v) return new[] { v.x, v.y, v.z };
        if (o is Vector2 w) return new[] { w.x, w.y };
        if (o is Color c) return new[] { c.r, c.g, c.b, c.a };
        return new[] { ToFloat(o) };
    }

    static Vector3 ToVector3(float[] a) { return new Vector3(a[0], a[1], a[2]); }

    Vector3 Mix(Vector3 v, float[] c)
    {
        return new Vector3(from[0] != to[0] ? c[0] : v.x, from[1] != to[1] ? c[1] : v.y, from[2] != to[2] ? c[2] : v.z);
    }

    void Kill()
    {
        isRunning = false;
        stopped = true;
        Destroy(this);
    }

    Vector3 Position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set { if (isLocal) transform.localPosition = value; else transform.position = value; }
    }

    Vector3 Euler
    {
        get { return (isLocal ? transform.localRotation : transform.rotation).eulerAngles; }
        set { if (isLocal) transform.localRotation = Quaternion.Euler(value); else transform.rotation = Quaternion.Euler(value); }
    }

    Vector3 Override(Vector3 v, string whole)
    {
        if (args[whole] is Vector3 w) v = w;
        if (args[whole] is Transform tr && whole == "position") v = tr.position;
        if (args.Contains("x")) v.x = ToFloat(args["x"]);
        if (args.Contains("y")) v.y = ToFloat(args["y"]);
        if (args.Contains("z")) v.z = ToFloat(args["z"]);
        return v;
    }

    void Begin()
    {
        started = true;
        isRunning = true;
        Vector3 current = type == "move" || type == "shake" ? Position : type == "scale" ? transform.localScale : type == "rotate" ? Euler : Vector3.zero;
        float distance;
        if (type == "value")
        {
            valueKind = args["from"];
            from = ToFloats(args["from"]); to = ToFloats(args["to"]);
            distance = 0;
            for (int i = 0; i < from.Length; i++) distance += (to[i] - from[i]) * (to[i] - from[i]);
            distance = Mathf.Sqrt(distance);
        }
        else if (type == "fade")
        {
            Renderer r = GetComponentInChildren<Renderer>();
            from = new[] { r != null && r.material != null ? r.material.color.a : 1f };
            to = new[] { ToFloat(args.Contains("alpha") ? args["alpha"] : args["amount"]) };
            distance = Mathf.Abs(to[0] - from[0]);
        }
        else if (type == "shake")
        {
            origin = current;
            from = new float[3]; to = ToFloats(Override(Vector3.zero, "amount"));
            distance = ToVector3(to).magnitude;
        }
        else if (type == "move" && args["path"] is Vector3[] nodes)
        {
            path = nodes.Length > 0 && nodes[0] == current ? nodes : Prepend(current, nodes);
            distance = 0;
            for (int i = 1; i < path.Length; i++) distance += Vector3.Distance(path[i - 1], path[i]);
        }
        else
        {
            Vector3 target;
            Vector3 k = args["amount"] is Vector3 m ? m : Vector3.one;
            if (method == "by") target = new Vector3(current.x * k.x, current.y * k.y, current.z * k.z);
            else target = Override(current, type == "move" ? "position" : type == "scale" ? "scale" : "rotation");
            float[] a = ToFloats(current), b = ToFloats(target);
            if (type == "rotate")
                for (int i = 0; i < 3; i++) b[i] = a[i] + ((b[i] - a[i]) % 360f + 540f) % 360f - 180f;
            if (method == "from") { from = b; to = a; }
            else { from = a; to = b; }
            distance = Vector3.Distance(current, target);
        }
        if (speed > 0) time = distance / speed;
        Callback("onstart", null);
    }

    static Vector3[] Prepend(Vector3 first, Vector3[] rest)
    {
        var p = new Vector3[rest.Length + 1];
        p[0] = first;
        rest.CopyTo(p, 1);
        return p;
    }

    void Update()
    {
        if (stopped) return;
        float now = Time.realtimeSinceStartup;
        float dt = ignoreTimeScale ? now - lastReal : Time.deltaTime;
        lastReal = now;
        if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; }
        if (!started) Begin();
        elapsed += dt;
        float pct = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        object value = Apply(reverse ? 1f - pct : pct);
        Callback("onupdate", value);
        if (stopped || pct < 1f) return;
        if (loop == LoopType.none)
        {
            if (type == "shake") Position = origin;
            Kill();
            Callback("oncomplete", null);
        }
        else
        {
            elapsed = 0;
            if (loop == LoopType.pingPong) reverse = !reverse;
        }
    }

    object Apply(float pct)
    {
        if (type == "shake")
        {
            float k = 1f - pct;
            Position = origin + new Vector3(UnityEngine.Random.Range(-to[0], to[0]) * k, UnityEngine.Random.Range(-to[1], to[1]) * k, UnityEngine.Random.Range(-to[2], to[2]) * k);
            return null;
        }
        float e = Ease(ease, pct);
        if (path != null) { PathAt(e); return null; }
        var cur = new float[from.Length];
        for (int i = 0; i < cur.Length; i++) cur[i] = from[i] + (to[i] - from[i]) * e;
        switch (type)
        {
            case "move": Position = Mix(Position, cur); break;
            case "scale": transform.localScale = Mix(transform.localScale, cur); break;
            case "rotate": Euler = Mix(Euler, cur); break;
            case "fade":
                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                    if (r.material != null) { Color c = r.material.color; c.a = cur[0]; r.material.color = c; }
                break;
            case "value":
                if (valueKind is Vector3) return ToVector3(cur);
                if (valueKind is Vector2) return new Vector2(cur[0], cur[1]);
                if (valueKind is Color) return new Color(cur[0], cur[1], cur[2], cur[3]);
                return cur[0];
        }
        return null;
    }

    /// <summary>
    /// Nodes are joined by straight segments walked at even speed; real iTween moves along a
    /// Catmull-Rom curve through the nodes, so points between nodes differ.
    /// </summary>
    Vector3 PointOnPath(float t)
    {
        float total = 0;
        for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
        float left = Mathf.Clamp01(t) * total;
        for (int i = 1; i < path.Length; i++)
        {
            float seg = Vector3.Distance(path[i - 1], path[i]);
            if (left <= seg && seg > 0) return Vector3.Lerp(path[i - 1], path[i], left / seg);
            left -= seg;
        }
        return path[path.Length - 1];
    }

    void PathAt(float t)
    {
        Vector3 p = PointOnPath(t);
        Position = p;
        if (!(args["orienttopath"] is bool o && o)) return;
        Vector3 d = PointOnPath(Mathf.Min(1f, t + 0.01f)) - p;
        if (d.magnitude < 1e-5f) return;
        d = d.normalized;
        Euler = new Vector3((float)(-Math.Asin(d.y) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
    }

    void Callback(string key, object value)
    {
        object cb = args[key];
        if (cb == null) return;
        object param = key == "onupdate" && type == "value" ? value : args[key + "params"];
        if (cb is Action<object> act) { act(param); return; }
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        if (target == null) return;
        if (param == null) target.SendMessage((string)cb, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage((string)cb, param, SendMessageOptions.DontRequireReceiver);
    }

    static float Ease(EaseType e, float t)
    {
        const double Pi = Math.PI;
        switch (e)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2 - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
            case EaseType.easeInSine: return 1 - (float)Math.Cos(t * Pi / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Pi / 2);
            case EaseType.easeInOutSine: return (1 - (float)Math.Cos(t * Pi)) / 2;
            case EaseType.easeInExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
            case EaseType.easeInOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : 1 - Mathf.Pow(2, 10 - 20 * t) / 2;
            case EaseType.easeOutBounce:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            case EaseType.easeOutElastic: return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Pi / 0.3) + 1);
        }
        return t;
    }
}
