/*
 * Loads a JSON text resource that describes traced letters and fills a caller-supplied Phoneme
 * with Letter objects, each holding Line objects built from straight or bezier segments. Parse
 * loads the text through Resources, and ParsePhoneme then walks the top-level array of letters.
 * ParseLetter walks each letter's array of lines, and ParseLineSegments reads each line's segment
 * objects. All of these steps share m_Phoneme, which Parse sets before the nested methods add
 * letters to it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using HairyPhonics;

public class LetterTraceParser
{
    #region Member Fields
    /// <summary>
    /// A straight segment is two points, start x,y and end x,y, so four numbers; a bezier is start,
    /// two control points and end, so eight.
    /// </summary>
    private const int               NUM_LINE_SEGMENT_COORDINATES         = 4;
    private const int               NUM_BEZIER_CURVE_SEGMENT_COORDINATES = 8;
    #endregion

    #region Member Fields

    /// <summary>
    /// Holds the phoneme given to the latest Parse call, and ParseLetter appends each finished
    /// letter to it.
    /// </summary>
    private HairyPhonics.Phoneme  m_Phoneme = null;		// Was LetterTraceParser.line_seg

    /// <summary>
    /// These are the keys looked up in each segment object; when both are present the segment is
    /// read as a bezier curve.
    /// </summary>
    private const string m_LineNodeName = "line";
    private const string m_BezierCurveNodeName = "bezier";

    #endregion

    #region Properties

    public HairyPhonics.Phoneme Phoneme
    {
        get { return m_Phoneme; }
    }

    #endregion





    /// <summary>
    /// Returns false for a null phoneme or a missing resource, and otherwise returns ParsePhoneme's
    /// result.
    /// </summary>
    public bool Parse(string filename, HairyPhonics.Phoneme phoneme)
    {
        string data = string.Empty;

        if (phoneme == null)
        {
            Debug.LogError("Phoneme is null!");
            return false;
        }

        m_Phoneme = phoneme;
        // Clearing first stops a second parse into the same phoneme from adding to letters from an
        // earlier file.
        if (m_Phoneme.NumLetters != 0)
        {
            m_Phoneme.Clear();
        }
        if (!Load(filename, ref data))
        {
            return false;
        }

        return ParsePhoneme(data);
    }

    private bool ParsePhoneme(string rawJSON)
    {
        JSONArray letterArray = null;
        JSONNode node = JSON.Parse(rawJSON);

        if (node == null)
        {
            Debug.LogError("Invalid json data!");
            return false;
        }

        letterArray = node.AsArray;
        if (letterArray == null)
        {
            Debug.LogError("Unable to parse letter array!");
            return false;
        }

        // ParseLetter's result is not checked, so a letter node that is not an array is logged and
        // left out while parsing goes on and still returns true.
        for (int iLetterIndex = 0; iLetterIndex < letterArray.Count; ++iLetterIndex)
        {
            ParseLetter(letterArray[iLetterIndex]);
        }

        return true;
    }

    private bool ParseLetter(JSONNode letterNode)
    {
        Letter fLetter = new Letter();
        List<Line> fLineList = new List<Line>();
        List<LineSegmentData> fLetterData = null;
        Line fLine;

        JSONArray resultNodeArray = letterNode.AsArray;
        if (resultNodeArray == null)
        {
            Debug.LogError("Array object not found!");
            return false;
        }

        fLetter.LineList = new List<Line>();
        foreach (JSONNode childNode in resultNodeArray)
        {
            fLine = new Line();
            fLetterData = new List<LineSegmentData>();
            // When segment parsing fails, the Line is still added without the parsed segments, so
            // the letter's line count follows the JSON.
            if (ParseLineSegments(childNode, fLetterData))
                fLine.m_LineSegments = fLetterData;

            fLetter.AddLine(fLine);
        }

        m_Phoneme.AddLetter(fLetter);
        return true;
    }

    private bool ParseLineSegments(JSONNode node, List<LineSegmentData> letterData)
    {
        LineSegmentData segment;
        JSONNode arrayNode = null;
        JSONArray segmentArray = null;
        JSONArray lineArray = null;

        // The caller passes a fresh list, and clearing it here keeps only this line's segments in
        // it.
        letterData.Clear();
        segmentArray = node.AsArray;
        if (segmentArray == null)
        {
            Debug.LogError("Unable to parse line segments!");
            return false;
        }

        for (int iSegmentIndex = 0; iSegmentIndex < segmentArray.Count; ++iSegmentIndex)
        {
            segment = new LineSegmentData();

            arrayNode = segmentArray[iSegmentIndex].AsObject;

            JSONNode lineDataNode = arrayNode[m_LineNodeName];
            JSONNode curveDataNode = arrayNode[m_BezierCurveNodeName];

            int iExpectedArrayLength = 0;
            bool bIsCurve = false;

            // line object was not found
            if (lineDataNode == null && curveDataNode == null)
                continue;

            // For example, {"line":[0,0,10,10]} gives a straight segment from (0,0) to (10,10),
            // while an object that also has a "bezier" key is read as a curve.
            if (curveDataNode != null)
                bIsCurve = true;

            if (bIsCurve)
            {
                iExpectedArrayLength = NUM_BEZIER_CURVE_SEGMENT_COORDINATES;
                lineArray = curveDataNode.AsArray;
                
                
            }
            else
            {
                iExpectedArrayLength = NUM_LINE_SEGMENT_COORDINATES;
                lineArray = lineDataNode.AsArray;
            }



            if (lineArray == null)
            {
                Debug.LogError("Unable to parse segment points!");
                return false;
            }

            // A wrong count ends this line's parse, for example a bezier with six numbers, and
            // segments already added are not used.
            if (lineArray.Count != iExpectedArrayLength)
            {
                Debug.LogError("Invalid point data!");
                return false;
            }

            if (bIsCurve)
            {
                segment.IsBezierCurve = true;
                // Coordinates are read with AsInt, so fractional values in the file are not kept
                // as written.
                segment.startPoint.Set(lineArray[0].AsInt, lineArray[1].AsInt);
                segment.controlPointA.Set(lineArray[2].AsInt, lineArray[3].AsInt);
                segment.controlPointB.Set(lineArray[4].AsInt, lineArray[5].AsInt);
                segment.endPoint.Set(lineArray[6].AsInt, lineArray[7].AsInt);
            }
            else
            {
                segment.startPoint.Set(lineArray[0].AsInt, lineArray[1].AsInt);
                segment.endPoint.Set(lineArray[2].AsInt, lineArray[3].AsInt);
            }
            
            letterData.Add(segment);
        }
        return true;
    }

    private bool Load(string filename, ref string data_OUT)
    {
        TextAsset mapDataFile;
        bool bParse = true;

        // On every failure path data_OUT is left null.
        data_OUT = null;

        if (filename == null)
            return false;

        mapDataFile = Resources.Load(filename) as TextAsset;
        if (mapDataFile == null)
            return false;

        data_OUT = string.Copy(mapDataFile.text);
        Resources.UnloadAsset(mapDataFile);

        return bParse;
    }

    private void Close()
    {
    }
}
