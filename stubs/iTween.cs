// Stand-in for the iTween tweening plug-in for Unity (which can't be had here): ValueTo tweens a
// float or a Colour in game time and reports by SendMessage, with only the members the game's
// scripts call.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInCubic,
        easeOutCubic,
        easeOutQuad,
        easeInOutSine,
        easeInBack,
    }

    // Frame times are summed in floats, so ends are met within this margin.
    private const float EPSILON = 1e-4f;

    private object m_From;
    private object m_To;
    private float m_Time = 1f;
    private float m_Delay;
    private bool m_HasEase;
    private EaseType m_EaseType;
    private string m_OnUpdate;
    private GameObject m_OnUpdateTarget;
    private string m_OnComplete;
    private GameObject m_OnCompleteTarget;
    private float m_Elapsed;
    private bool m_Stopped;

    /// <summary>Key, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash needs key, value pairs");
        }
        Hashtable table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Tweens "from" to "to" (floats or Colours) over "time" seconds after "delay".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        object from = args["from"];
        object to = args["to"];
        // Anything but a pair of Colours is converted to float, so the Vector and Rect values
        // iTween also tweens throw here.
        if (!(from is Color && to is Color))
        {
            from = Convert.ToSingle(from);
            to = Convert.ToSingle(to);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_From = from;
        tween.m_To = to;
        if (args.ContainsKey("time"))
        {
            tween.m_Time = Convert.ToSingle(args["time"]);
        }
        if (args.ContainsKey("delay"))
        {
            tween.m_Delay = Convert.ToSingle(args["delay"]);
        }
        if (args["easetype"] is EaseType)
        {
            tween.m_HasEase = true;
            tween.m_EaseType = (EaseType)args["easetype"];
        }
        tween.m_OnUpdate = args["onupdate"] as string;
        tween.m_OnUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
        tween.m_OnComplete = args["oncomplete"] as string;
        tween.m_OnCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
    }

    /// <summary>Ends every tween on the object at once.</summary>
    public static void Stop(GameObject target)
    {
        foreach (Component component in target.components.ToArray())
        {
            iTween tween = component as iTween;
            if ((object)tween != null && !tween.destroyed)
            {
                tween.m_Stopped = true;
                Destroy(tween);
            }
        }
    }

    private void Update()
    {
        if (m_Stopped)
        {
            return;
        }
        m_Elapsed += Time.deltaTime;
        if (m_Elapsed < m_Delay - EPSILON)
        {
            return;
        }
        float t = m_Time <= 0f ? 1f : (m_Elapsed - m_Delay) / m_Time;
        if (t < 1f - EPSILON)
        {
            Send(m_OnUpdateTarget, m_OnUpdate, Value(Ease(Math.Max(t, 0f))));
            return;
        }
        // Done before the callbacks, which may Stop or start tweens on this object.
        m_Stopped = true;
        Destroy(this);
        Send(m_OnUpdateTarget, m_OnUpdate, m_To);
        Send(m_OnCompleteTarget, m_OnComplete, null);
    }

    private static void Send(GameObject target, string methodName, object value)
    {
        if (!string.IsNullOrEmpty(methodName) && target != null)
        {
            target.SendMessage(methodName, value);
        }
    }

    private object Value(float eased)
    {
        if (m_From is Color)
        {
            return Color.Lerp((Color)m_From, (Color)m_To, eased);
        }
        float from = (float)m_From;
        return from + ((float)m_To - from) * eased;
    }

    private float Ease(float t)
    {
        // Without an easetype this stub is linear, where iTween eases by its default, easeOutExpo.
        if (!m_HasEase)
        {
            return t;
        }
        switch (m_EaseType)
        {
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
            case EaseType.easeOutQuad:
                return -t * (t - 2f);
            case EaseType.easeInOutSine:
                return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            case EaseType.easeInBack:
                const float s = 1.70158f;
                return t * t * ((s + 1f) * t - s);
            default:
                return t;
        }
    }
}
