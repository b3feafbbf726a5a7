// Stand-in for iTween (third-party tween library): a small working replacement.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One tween on its target: moves the position or scales the local scale from where it is to the
/// Hash's x, y, z over "time" seconds of game time, then removes itself and sends "oncomplete".
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInOutSine,
        easeInBounce,
    }

    enum Kind { Move, Scale }

    Kind m_kind;
    bool m_isStopped;
    float m_time;
    float m_elapsed;
    EaseType m_easeType;
    Vector3 m_from;
    Vector3 m_to;
    string m_onComplete;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>
    /// Only the x, y and z keys set the goal in this stub; iTween also reads keys such as
    /// "position", "islocal" and "delay", which are ignored here.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        // A new tween of the same kind replaces the running one.
        foreach (var old in target.GetComponents<iTween>())
        {
            if (old.m_kind == kind && !old.m_isStopped)
            {
                old.m_isStopped = true;
                Destroy(old);
            }
        }

        var tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.m_time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1.0f;
        tween.m_easeType = ReadEaseType(args["easetype"]);
        tween.m_onComplete = args["oncomplete"] as string;
        tween.m_from = tween.Current;
        Vector3 to = tween.m_from;
        if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
        tween.m_to = to;
    }

    /// <summary>
    /// An ease type given as a string name, or none at all, gives linear in this stub, unlike
    /// iTween, which parses the name and defaults to easeOutExpo.
    /// </summary>
    static EaseType ReadEaseType(object value)
    {
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        return EaseType.linear;
    }

    Vector3 Current
    {
        get
        {
            if (m_kind == Kind.Scale) return transform.localScale;
            return transform.position;
        }
        set
        {
            if (m_kind == Kind.Scale) transform.localScale = value;
            else transform.position = value;
        }
    }

    void Update()
    {
        if (m_isStopped)
        {
            return;
        }
        m_elapsed += Time.deltaTime;
        float t = m_time > 0 ? Mathf.Clamp01(m_elapsed / m_time) : 1.0f;
        if (t < 1.0f)
        {
            Current = Vector3.LerpUnclamped(m_from, m_to, Ease(m_easeType, t));
            return;
        }

        Current = m_to;
        m_isStopped = true;
        Destroy(this);
        if (!string.IsNullOrEmpty(m_onComplete))
        {
            gameObject.SendMessage(m_onComplete);
        }
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInOutSine:
                return 0.5f * (1.0f - Mathf.Cos(Mathf.PI * t));
            case EaseType.easeInBounce:
                return 1.0f - BounceOut(1.0f - t);
            default:
                return t;
        }
    }

    // Falls to 1 and bounces three times with shrinking height.
    static float BounceOut(float t)
    {
        const float k = 7.5625f;
        if (t < 1 / 2.75f) return k * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }
}
