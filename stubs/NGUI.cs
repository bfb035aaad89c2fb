// Stand-in for the NGUI plug-in (the real one can't be had here), with only the members the game's
// scripts and the player call. It does the work from its input: sprites keep their size and colour,
// toggles keep their group, tweens move their values frame by frame; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A plain callback the player wires to onFinished / onChange lists, as the inspector would.</summary>
public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback m_Call;

    public EventDelegate(Callback call)
    {
        m_Call = call;
    }

    public void Execute()
    {
        if (m_Call != null)
        {
            m_Call();
        }
    }

    internal static void ExecuteAll(List<EventDelegate> list)
    {
        // A copy, so a delegate may add or remove entries while the list runs.
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }
}

public class UI2DSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Sprite sprite2D;
    public int width;
    public int height;
    /// <summary>The pivot as a fraction of the size; (0.5, 0.5) is the centre.</summary>
    public Vector2 pivotOffset = new Vector2(0.5f, 0.5f);

    public Texture mainTexture
    {
        get { return sprite2D == null ? null : sprite2D.texture; }
    }

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Takes the size of the sprite's texture, when there is one.</summary>
    public void MakePixelPerfect()
    {
        Texture texture = mainTexture;
        if (texture != null)
        {
            width = texture.width;
            height = texture.height;
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UITable : MonoBehaviour
{
    /// <summary>The transform's children, in order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }
        return children;
    }
}

public class UIToggle : MonoBehaviour
{
    private static readonly List<UIToggle> s_Toggles = new List<UIToggle>();

    /// <summary>Toggles sharing a non-zero group clear each other.</summary>
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool m_Value;

    public UIToggle()
    {
        s_Toggles.Add(this);
    }

    public bool value
    {
        get { return m_Value; }
        set
        {
            if (m_Value == value)
            {
                return;
            }
            m_Value = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in LiveToggles())
                {
                    if (other != this && other.group == group)
                    {
                        other.value = false;
                    }
                }
            }
            EventDelegate.ExecuteAll(onChange);
        }
    }

    /// <summary>The live toggle of the group whose value is true, else null.</summary>
    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle toggle in LiveToggles())
        {
            if (toggle.group == group && toggle.m_Value)
            {
                return toggle;
            }
        }
        return null;
    }

    // Drops destroyed toggles (they compare equal to null) and returns a copy of the rest.
    private static UIToggle[] LiveToggles()
    {
        s_Toggles.RemoveAll(t => t == null);
        return s_Toggles.ToArray();
    }
}

/// <summary>
/// Plays while enabled: each Update moves the factor by Time.deltaTime / duration (linear), applies the
/// value, and at 1 stops (enabled = false) and runs onFinished once.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    // Lets a tween of a whole number of frames land on its last frame despite float sums.
    private const float EPSILON = 1e-5f;

    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float m_Factor;

    protected abstract void Sample(float factor);

    private void Update()
    {
        m_Factor = duration > 0f ? m_Factor + Time.deltaTime / duration : 1f;
        if (m_Factor < 1f - EPSILON)
        {
            Sample(m_Factor);
            return;
        }
        m_Factor = 1f;
        Sample(1f);
        enabled = false;
        EventDelegate.ExecuteAll(onFinished);
        UIPlayTween.TweenerFinished(this);
    }

    /// <summary>Plays on from the current factor.</summary>
    public void PlayForward()
    {
        enabled = true;
    }

    public void ResetToBeginning()
    {
        m_Factor = 0f;
        Sample(0f);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        onFinished.Remove(del);
    }

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float factor)
    {
        return factor >= 1f ? b : a + (b - a) * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UI2DSprite sprite = GetComponent<UI2DSprite>();
        if (sprite != null)
        {
            sprite.alpha = factor >= 1f ? to : from + (to - from) * factor;
        }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        UI2DSprite sprite = GetComponent<UI2DSprite>();
        if (sprite != null)
        {
            sprite.color = factor >= 1f ? to : Color.Lerp(from, to, factor);
        }
    }
}

/// <summary>
/// Plays every tweener on tweenTarget (its own object when unset) and runs onFinished once all of
/// them have finished. It does not depend on its own enabled flag (scripts use that as a lock, which
/// the player checks before a tap plays it).
/// </summary>
public class UIPlayTween : MonoBehaviour
{
    private static readonly List<UIPlayTween> s_Playing = new List<UIPlayTween>();

    public GameObject tweenTarget;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private readonly List<UITweener> m_Pending = new List<UITweener>();

    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        m_Pending.Clear();
        foreach (UITweener tweener in target.GetComponentsInChildren<UITweener>(true))
        {
            if (tweener.gameObject == target)
            {
                m_Pending.Add(tweener);
            }
        }
        if (m_Pending.Count == 0)
        {
            s_Playing.Remove(this);
            EventDelegate.ExecuteAll(onFinished);
            return;
        }
        if (!s_Playing.Contains(this))
        {
            s_Playing.Add(this);
        }
        foreach (UITweener tweener in m_Pending.ToArray())
        {
            tweener.PlayForward();
        }
    }

    // Called by each tweener as it finishes, so completion is seen the same frame.
    internal static void TweenerFinished(UITweener tweener)
    {
        foreach (UIPlayTween play in s_Playing.ToArray())
        {
            if (play == null)
            {
                s_Playing.Remove(play);
                continue;
            }
            play.m_Pending.RemoveAll(t => t == tweener || t == null);
            if (play.m_Pending.Count == 0)
            {
                s_Playing.Remove(play);
                EventDelegate.ExecuteAll(play.onFinished);
            }
        }
    }
}
