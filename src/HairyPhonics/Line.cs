/*
 * One stroke made of ordered segments. SetOrigin rescales it for the current screen, records its
 * on-screen start and end points, then moves each segment into screen space.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HairyPhonics
{
    public class Line
    {
        // --- MEMBER VARIABLES ---
        public List<LineSegmentData>    m_LineSegments;
		private Vector2				m_fv2StartPoint;
		private Vector2				m_fv2EndPoint;

        // --- PROPERTIES ---
		public Vector2 StartPoint
		{
			get {	return m_fv2StartPoint;	}
			set	{	m_fv2StartPoint = value;	}
		}

		public Vector2 EndPoint
		{
			get { return m_fv2EndPoint; }
			set { m_fv2EndPoint = value; }
		}

        // --- MEMBER FUNCTIONS ---
		public void SetOrigin(Vector2 fv2Origin)
        {
			// The endpoints are read before the loop below rewrites the segments in place, and at
			// least one segment is required.
			Vector2 fv2StartPoint = m_LineSegments[0].startPoint;
			Vector2 fv2EndPoint = m_LineSegments[m_LineSegments.Count - 1].endPoint;
			fv2StartPoint.x *= ScreenManager.ScreenWidthFactor;
			fv2StartPoint.y *= ScreenManager.ScreenHeightFactor;
			fv2EndPoint.x *= ScreenManager.ScreenWidthFactor;
			fv2EndPoint.y *= ScreenManager.ScreenHeightFactor;
			// Only the origin's x is added; y is measured down from the screen's middle, e.g.
			// height 768 and scaled y 100 give 284.
			m_fv2StartPoint = new Vector2(fv2Origin.x + fv2StartPoint.x, Screen.height/2 - fv2StartPoint.y);
			Debug.Log("StartPoint: " + m_fv2StartPoint.ToString());
			m_fv2EndPoint = new Vector2(fv2Origin.x + fv2EndPoint.x, Screen.height/2 - fv2EndPoint.y);
			Debug.Log("EndPoint: " + m_fv2EndPoint.ToString());
			for (int i = 0; i < m_LineSegments.Count; i++)
            {
                m_LineSegments[i].SetOrigin(fv2Origin);
                m_LineSegments[i].IllustratorSpaceToUnitySpace();
            }
        }
    }
}
