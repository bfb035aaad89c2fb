/*
 * Animates the tracing of a phoneme with Vectrosity lines. InitialisePhoneme moves the phoneme's
 * segment data to screen space around the screen centre and stores it. DrawPhoneme then chains
 * coroutines letter by letter, line by line and segment by segment, adding one VectorLine per
 * segment to a shared list. After the last letter, Update fades every line out over about a second
 * and then calls the callback with the stored phoneme, so InitialisePhoneme must run first.
 * ShowLines and OnDestroy act on the same list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using HairyPhonics;

public class LetterTraceRenderer : MonoBehaviour
{
    public static float LINE_WIDTH = 50f;
    public static Color32 LINE_COLOUR = Color.magenta;
    /// <summary>
    /// A Bezier segment is sampled into 50 pieces, so its VectorLine holds 51 points.
    /// </summary>
    private const int NUM_LINE_SEGMENTS = 50;
    private const float LETTER_SEGMENT_DELAY = 0.08f;
    private const float LETTER_DELAY = 1f;
    private const float LINE_DELAY = 0.5f;
    private const float LETTER_FADE_SPEED = 1f;

    public Texture m_LineTex;
    public Texture2D m_capLineTex;
    public Texture2D m_capTex;
    public AudioClip[] randomHairySounds;

    public delegate void DrawPhonemeCompleteCallback(Phoneme phoneme);

    private List<VectorLine> m_VectorLineList = new List<VectorLine>();
    private DrawPhonemeCompleteCallback m_DrawPhonemeCompleteCallback = null;
    private float m_fLineAlpha = 1f;
    private float m_fOriginX = 0f;
    private float m_fOriginY = 0f;
    private Phoneme m_Phoneme = null;
    private bool m_bFadeOut = false;
    private Color m_LineColour;
    private string m_EndCapName = "rounded";
    private float m_fLineWidth;
    private int letterCount;

    void Awake()
    {
        // Width follows screen height, e.g. a height factor of 0.75 gives 37.5-pixel lines.
        m_fLineWidth = LINE_WIDTH * ScreenManager.ScreenHeightFactor;
        m_fOriginX = Screen.width * 0.5f;
 Debug.Log("Screen: " + m_fOriginX + ", " + m_fOriginY);
        m_fOriginY = Screen.height * 0.5f;
        // The end cap is registered under a name that each line refers to and that OnDestroy
        // removes.
        VectorLine.SetEndCap(m_EndCapName, EndCap.Mirror, m_capLineTex, m_capTex);
    }

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        bool bCallDrawPhonemeCompleteCallback = false;
        if (m_bFadeOut)
        {
            m_fLineAlpha -= LETTER_FADE_SPEED * Time.deltaTime;
            // The first line's colour supplies the RGB, so at least one line must exist once
            // fading starts.
            m_LineColour = m_VectorLineList[0].GetColor(0);
            for (int i = 0; i < m_VectorLineList.Count; i++)
            {
                // Once alpha reaches zero the fade flag clears, so the callback below fires
                // exactly once per fade.
                if (m_fLineAlpha <= 0f)
                {
                    m_bFadeOut = false;
                    bCallDrawPhonemeCompleteCallback = true;
                }

                m_LineColour.a = m_fLineAlpha;                
                m_VectorLineList[i].SetColor(m_LineColour);
            }
        }

        if (bCallDrawPhonemeCompleteCallback)
        {
            // The phoneme passed is the one from InitialisePhoneme, not the one given to
            // DrawPhoneme.
            m_DrawPhonemeCompleteCallback(m_Phoneme);
        }
    }

    public void DrawPhoneme(Phoneme phoneme, DrawPhonemeCompleteCallback callback)
    {
        m_DrawPhonemeCompleteCallback = callback;
        StartCoroutine("DrawPhonemeCoroutine", phoneme);
    }

    public void InitialisePhoneme(Phoneme phoneme)
    {
        m_Phoneme = phoneme;
        // Segment coordinates are changed in place, so initialising the same Phoneme object twice
        // scales and offsets it twice.
        AdjustPhonemeOrigin(phoneme);
    }

    private void AdjustPhonemeOrigin(Phoneme phoneme)
    {
		Debug.Log("Here: AdjustPhonemeOrigin");
        Letter currentLetter;
        for (int i = 0; i < phoneme.NumLetters; i++)
        {
			currentLetter = phoneme.GetLetter(i);
			currentLetter.SetOrigin(new Vector2(m_fOriginX, m_fOriginY));
       }
    }

    private IEnumerator DrawPhonemeCoroutine(Phoneme phoneme)
    {
        for (int nLetterIndex = 0; nLetterIndex < phoneme.NumLetters; nLetterIndex++)
        {
            float fDelay = 0f;
            Letter currentLetter = phoneme.GetLetter(nLetterIndex);
            StartCoroutine("DrawLetter", currentLetter);

            // For two lines of 3 and 5 segments the wait is 0.08 × 8 + 1 = 1.64 s. DrawLetter's
            // 0.5 s pause per line is not counted, so with three or more lines the next letter can
            // start before this one's pauses end.
            for (int nLineIndex = 0; nLineIndex < currentLetter.LineList.Count; nLineIndex++ )
            {
                float fLineDelay = LETTER_SEGMENT_DELAY * currentLetter.LineList[nLineIndex].m_LineSegments.Count;
                fDelay += fLineDelay;
            }

            // Each letter waits for its own lines plus one extra second.
            fDelay += LETTER_DELAY;
            yield return new WaitForSeconds(fDelay);
        }

        m_fLineAlpha = 1f;
        // Fading starts from full opacity once every letter's wait has passed.
        m_bFadeOut = true;
		int randomIndex = Random.Range(0, randomHairySounds.Length - 1);
    }

    private IEnumerator DrawLetter(Letter letter)
    {
        for (int nLineIndex = 0; nLineIndex < letter.LineList.Count; nLineIndex++)
        {
            Line currentLine = letter.LineList[nLineIndex];
            StartCoroutine("DrawLine", currentLine);

			// This wait covers DrawLine's 0.08 s per segment plus a 0.5 s gap before the next line
			// starts.
			float fLineDelay = LETTER_SEGMENT_DELAY * currentLine.m_LineSegments.Count + LINE_DELAY;
            yield return new WaitForSeconds(fLineDelay);

            letterCount++;
        }
    }

    private IEnumerator DrawLine(Line line)
    {
        string lineNamePrefix = "Line";
        string lineName = null;
        for (int nLineSegmentIndex = 0; nLineSegmentIndex < line.m_LineSegments.Count; nLineSegmentIndex++)
        {
            // Names restart at Line1 for each stroke, so they are unique only within one line.
            lineName = lineNamePrefix + (nLineSegmentIndex + 1);

            LineSegmentData lineSegmentData = line.m_LineSegments[nLineSegmentIndex];
            if (lineSegmentData.IsBezierCurve)
            {
                DrawBezierCurve(lineName, lineSegmentData.GetLinePointsForVectrosity());
            }
            else
            {
                DrawLine(lineName, lineSegmentData.GetLinePointsForVectrosity());
            }

			yield return new WaitForSeconds(LETTER_SEGMENT_DELAY);
        }
    }

    private void DrawLine(string lineName, Vector2[] points)
    {
		VectorLine vectorLine = new VectorLine(lineName, new List<Vector2>(points), m_LineTex, m_fLineWidth, LineType.Continuous, Joins.Fill);
        vectorLine.SetColor(LINE_COLOUR);
        vectorLine.endCap = m_EndCapName;
        vectorLine.Draw();

        m_VectorLineList.Add(vectorLine);
    }

    private void DrawBezierCurve(string lineName, Vector2[] points)
    {
        // The list starts with 51 empty points that MakeCurve fills from the start, control, end,
        // control array.
        VectorLine vectorLine = new VectorLine(lineName, new List<Vector2>(new Vector2[NUM_LINE_SEGMENTS + 1]), m_LineTex, m_fLineWidth, LineType.Continuous, Joins.Fill);
        vectorLine.endCap = m_EndCapName;
        vectorLine.SetColor(LINE_COLOUR);
        vectorLine.MakeCurve(points, NUM_LINE_SEGMENTS);
        vectorLine.Draw();

        m_VectorLineList.Add(vectorLine);
    }

    public void ShowLines(bool bShow)
    {
        if (m_VectorLineList.Count == 0)
        {
            Debug.LogError("No lines drawn!");
            return;
        }

        // Only alpha changes; RGB is taken from the first line.
        m_LineColour = m_VectorLineList[0].GetColor(0);

        if (bShow)
        {
            m_LineColour.a = 1f;
        }
        else
        {
            m_LineColour.a = 0f;
        }

        for (int i = 0; i < m_VectorLineList.Count; i++)
        {
            m_VectorLineList[i].SetColor(m_LineColour);
        }
    }

    void OnDestroy()
    {
        VectorLine.Destroy(m_VectorLineList);
        VectorLine.RemoveEndCap(m_EndCapName);
    }
}
