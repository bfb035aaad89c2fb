/*
 * Fades a white sprite's alpha between transparent and opaque at one full unit per second of frame
 * time. FadeOut raises alpha to 1 and FadeIn lowers it to 0, and each is ignored unless the fader
 * is idle. On reaching its limit, Update clamps the alpha, returns to Idle and invokes the stored
 * callback once.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    // --- ENUMS ---
    private enum EState
    {
        Idle,
        FadeIn,
        FadeOut,
        Max
    }

    // --- DELEGATES ---
    public delegate void OnFadeComplete();

    // --- MEMBER VARIABLES ---
    [SerializeField]
    private UI2DSprite      m_Sprite = null;
    /// <summary>
    /// Alpha starts at 0, so Start renders the sprite fully transparent until a fade begins.
    /// </summary>
    private float           m_fAlpha;

    private OnFadeComplete  m_OnFadeOutCompleteCallback = null;
    private OnFadeComplete  m_OnFadeInCompleteCallback = null;

    private EState          m_eState = EState.Idle;

    // Use this for initialization
    void Start ()
    {
        UpdateAlpha();
    }
	
	// Update is called once per frame
	void Update ()
    {

        switch (m_eState)
        {
            // IDLE
            case EState.Idle:
                {
                    break;
                }

            // FADE IN
            case EState.FadeIn:
                {
                    // At 60 frames per second alpha drops about 0.0167 per frame, so a full fade
                    // from 1 takes roughly one second.
                    m_fAlpha -= Time.deltaTime;

                    if ( m_fAlpha < 0f )
                    {
                        m_fAlpha = 0f;
                        // The state returns to Idle before the callback runs, so the callback may
                        // start the opposite fade; the callback is invoked without a null check
                        // and must be non-null.
                        m_eState = EState.Idle;
                        m_OnFadeInCompleteCallback();
                    }

                    UpdateAlpha();

                    break;
                }

            // FADE OUT
            case EState.FadeOut:
                {
                    m_fAlpha += Time.deltaTime;

                    if ( m_fAlpha > 1f )
                    {
                        m_fAlpha = 1f;
                        m_eState = EState.Idle;
                        m_OnFadeOutCompleteCallback();
                    }

                    UpdateAlpha();

                    break;
                }

            default:
                {
                    break;
                }
            
        }
	}

    public void FadeIn( OnFadeComplete callback)
    {
        if ( m_eState != EState.Idle )
        {
            return;
        }

        m_OnFadeInCompleteCallback = callback;
        m_eState = EState.FadeIn;
    }

    public void FadeOut(OnFadeComplete callback)
    {
        if ( m_eState != EState.Idle )
        {
            return;
        }

        m_OnFadeOutCompleteCallback = callback;
        m_eState = EState.FadeOut;
    }

    private void UpdateAlpha()
    {
        // RGB stays white, so only transparency changes.
        m_Sprite.color = new Color( 1f, 
                                    1f, 
                                    1f,
                                    m_fAlpha );
    }
}
