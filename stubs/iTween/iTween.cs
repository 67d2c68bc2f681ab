// Stand-in for iTween: the static tween API the project calls (ValueTo, MoveTo, ScaleTo, RotateTo, FadeTo, Hash), run as a component on the tweened object with callbacks sent by name as messages.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these ease types exist here, whereas iTween has many more (easeInQuad, spring, punch
    /// and others), so any other name makes Enum.Parse throw in Launch.
    /// </summary>
    public enum EaseType { linear, easeInOutQuad, easeInOutCubic, easeOutQuint, easeOutExpo, easeOutBack, easeOutElastic, easeInOutBounce }

    string kind;               // "value", "move", "scale", "rotate", "fade"
    Hashtable args;
    float time = 1f, delay, elapsed;
    EaseType ease = EaseType.easeOutExpo;
    bool begun, done;
    float[] from, to;
    float current;             // value tween: the value now, sent with onupdate
    Renderer[] renderers;      // fade

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        // With an odd count this drops the last item without a word, whereas iTween logs an error
        // and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }

    static void Launch(GameObject target, string kind, Hashtable raw)
    {
        // Keys are read case-insensitively ("onUpdate" is "onupdate").
        var args = new Hashtable();
        foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        // Here only time and delay set the timing, whereas iTween also reads keys such as speed,
        // looptype and ignoretimescale, which this ignores.
        if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
        if (args.Contains("delay")) t.delay = Convert.ToSingle(args["delay"]);
        if (args.Contains("easetype"))
        {
            object e = args["easetype"];
            t.ease = e is EaseType et ? et : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
        }
    }

    void Update()
    {
        if (done) return;
        if (!begun)
        {
            if (delay > 0f) { delay -= Time.deltaTime; return; }
            if (!Begin()) return;
        }
        if (elapsed < time)
        {
            Apply(Ease(ease, elapsed / time));
            Call("onupdate");
            elapsed += Time.deltaTime;
        }
        else
        {
            Apply(1f);
            Call("onupdate");
            Call("oncomplete");
            Stop();
        }
    }

    bool Begin()
    {
        begun = true;
        if (kind != "value")
        {
            // A newer tween of the same kind replaces a running one; an identical one is dropped.
            foreach (var other in GetComponents<iTween>())
            {
                if (other == this || !other.begun || other.done || other.kind != kind) continue;
                if (SameArgs(other.args, args)) { Stop(); return false; }
                other.Stop();
            }
        }
        Transform tr = transform;
        bool local = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
        switch (kind)
        {
            case "value":
                from = new[] { Convert.ToSingle(args["from"]) };
                to = new[] { Convert.ToSingle(args["to"]) };
                break;
            case "move":
                from = Arr(local ? tr.localPosition : tr.position);
                to = Target("position", from, t => local ? t.localPosition : t.position);
                break;
            case "scale":
                from = Arr(tr.localScale);
                to = Target("scale", from, t => t.localScale);
                break;
            case "rotate":
                from = Arr(local ? tr.localEulerAngles : tr.eulerAngles);
                to = Target("rotation", from, t => local ? t.localEulerAngles : t.eulerAngles);
                for (int i = 0; i < 3; i++) to[i] = from[i] + DeltaAngle(from[i], to[i]); // shortest way round
                break;
            case "fade":
                renderers = GetComponentsInChildren<Renderer>();
                from = new float[renderers.Length];
                to = new float[renderers.Length];
                float alpha = Convert.ToSingle(args.Contains("alpha") ? args["alpha"] : args["a"]);
                for (int i = 0; i < renderers.Length; i++) { from[i] = renderers[i].material.color.a; to[i] = alpha; }
                break;
        }
        Call("onstart");
        return true;
    }

    float[] Target(string key, float[] current, Func<Transform, Vector3> read)
    {
        var r = (float[])current.Clone();
        if (args.Contains(key))
        {
            object v = args[key];
            r = Arr(v is Transform t ? read(t) : (Vector3)v);
        }
        if (args.Contains("x")) r[0] = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) r[1] = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) r[2] = Convert.ToSingle(args["z"]);
        return r;
    }

    void Apply(float f)
    {
        var v = new float[from.Length];
        for (int i = 0; i < v.Length; i++) v[i] = from[i] + (to[i] - from[i]) * f;
        Transform tr = transform;
        bool local = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
        switch (kind)
        {
            case "value": break;
            case "move":
                if (local) tr.localPosition = Vec(v); else tr.position = Vec(v);
                break;
            case "scale": tr.localScale = Vec(v); break;
            case "rotate":
                if (local) tr.localRotation = Quaternion.Euler(Vec(v)); else tr.rotation = Quaternion.Euler(Vec(v));
                break;
            case "fade":
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i] == null) continue;
                    var m = renderers[i].material;
                    var c = m.color;
                    c.a = v[i];
                    m.color = c;
                }
                break;
        }
        current = kind == "value" ? v[0] : 0f;
    }

    /// <summary>Sends the named callback to its target (this object unless "...target" names one).</summary>
    void Call(string which)
    {
        if (!args.Contains(which)) return;
        string method = args[which] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = args[which + "target"] as GameObject;
        if (target == null) target = gameObject;
        object param = kind == "value" && which == "onupdate" ? current : args[which + "params"];
        target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
    }

    void Stop()
    {
        done = true;
        Destroy(this);
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count) return false;
        foreach (DictionaryEntry e in a)
            if (!b.Contains(e.Key) || !Equals(e.Value, b[e.Key])) return false;
        return true;
    }

    static float[] Arr(Vector3 v) { return new[] { v.x, v.y, v.z }; }
    static Vector3 Vec(float[] v) { return new Vector3(v[0], v[1], v[2]); }
    static float DeltaAngle(float a, float b) { float d = (b - a) % 360f; if (d > 180f) d -= 360f; if (d < -180f) d += 360f; return d; }

    static float Ease(EaseType e, float t)
    {
        switch (e)
        {
            case EaseType.linear: return t;
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
            case EaseType.easeOutQuint: return 1f - Pow(1f - t, 5);
            case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return 1f + (s + 1f) * u * u * u + s * u * u; }
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
            default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t); // easeOutExpo
        }
    }

    static float Pow(float x, int n) { float r = 1f; for (int i = 0; i < n; i++) r *= x; return r; }

    static float BounceOut(float x)
    {
        const float n = 7.5625f, d = 2.75f;
        if (x < 1f / d) return n * x * x;
        if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
        if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
        x -= 2.625f / d; return n * x * x + 0.984375f;
    }
}
