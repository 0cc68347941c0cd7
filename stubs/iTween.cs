// Stand-in for iTween (an outside tweening library): a small working replacement written from the
// game's calls. A tween is a component on the tweened object that runs over time and, when done,
// calls its oncomplete method by name. Keys are matched without regard to case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeInOutBack }

    static readonly System.Random random = new System.Random();
    Hashtable args;
    string kind;
    float elapsed, duration;
    Vector3 from, to;
    bool done;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ShakeScale(GameObject target, Vector3 amount, float time) => ShakeScale(target, Hash("amount", amount, "time", time));

    /// <summary>Shakes localScale by up to amount (or x, y), then puts it back.</summary>
    public static void ShakeScale(GameObject target, Hashtable args)
    {
        var tween = Launch(target, "shake", args);
        tween.to = tween.args["amount"] is Vector3 amount ? amount : tween.Point(Vector3.zero);
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);

    /// <summary>Calls onupdate on onupdatetarget each frame with the Vector2 between from and to.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = Launch(target, "value", args);
        tween.from = (Vector2)tween.args["from"];
        tween.to = (Vector2)tween.args["to"];
    }

    /// <summary>Ends a running tween of the same kind on the target, then starts this one from the current state.</summary>
    static iTween Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (var running in target.GetComponents<iTween>())
            if (running.kind == kind && !running.done)
                running.Finish(false);
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.duration = tween.Number("time", 1);
        tween.from = kind == "move" ? target.transform.position : target.transform.localScale;
        tween.to = tween.Point(tween.from);
        return tween;
    }

    float Number(string key, float otherwise) => args[key] == null ? otherwise : Convert.ToSingle(args[key]);

    Vector3 Point(Vector3 otherwise) => new Vector3(Number("x", otherwise.x), Number("y", otherwise.y), Number("z", otherwise.z));

    float Ease(float t)
    {
        switch (args["easetype"])
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeInOutBack:
                const float s = 1.70158f * 1.525f;
                t *= 2;
                if (t < 1)
                    return 0.5f * (t * t * ((s + 1) * t - s));
                t -= 2;
                return 0.5f * (t * t * ((s + 1) * t + s) + 2);
            default:
                return t;
        }
    }

    float Shake() => (float)(random.NextDouble() * 2 - 1);

    void Update()
    {
        if (done)
            return;
        elapsed += args["ignoretimescale"] is true ? Time.unscaledDeltaTime : Time.deltaTime;
        float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1, e = Ease(t);
        var between = from + (to - from) * e;
        switch (kind)
        {
            case "shake":
                transform.localScale = from + new Vector3(to.x * Shake(), to.y * Shake(), to.z * Shake()) * (1 - t);
                break;
            case "move":
                transform.position = between;
                break;
            case "scale":
                transform.localScale = between;
                break;
            case "value":
                ((GameObject)args["onupdatetarget"] ?? gameObject).SendMessage((string)args["onupdate"], (Vector2)between);
                break;
        }
        if (t >= 1)
            Finish(true);
    }

    void Finish(bool complete)
    {
        done = true;
        if (kind == "shake")
            transform.localScale = from;
        Destroy(this);
        if (complete && args["oncomplete"] is string method)
            ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage(method, args["oncompleteparams"]);
    }
}
