/*
 * One stroke segment, straight or cubic Bezier, in authoring coordinates. Line calls SetOrigin and
 * then IllustratorSpaceToUnitySpace, both of which rewrite the points in place, and the renderer
 * reads the result through GetLinePointsForVectrosity. Control points are transformed only when
 * the Bezier flag is set.
 */
using UnityEngine;

public class LineSegmentData
{
    // --- MEMBER VARIABLES ---
    public Vector2	startPoint;
    public Vector2	endPoint;
    public Vector2	controlPointA;
    public Vector2	controlPointB;
	public Vector2	endPointInScreenSpace;

    private bool	m_bIsBezierCurve;

    // --- PROPERTIES ---
	public bool IsBezierCurve
	{
		get	{ return m_bIsBezierCurve; }
		set	{ m_bIsBezierCurve = value; }
	}

    // --- MEMBER FUNCTIONS ---
    public virtual void IllustratorSpaceToUnitySpace()
    {
        // Flips y against full screen height, e.g. with height 768 a y of 200 becomes 568.
        startPoint.Set(startPoint.x, Screen.height - startPoint.y);
        endPoint.Set(endPoint.x, Screen.height - endPoint.y);

        if (m_bIsBezierCurve)
        {
            controlPointA.Set(controlPointA.x, Screen.height - controlPointA.y);
            controlPointB.Set(controlPointB.x, Screen.height - controlPointB.y);
        }
    }

	public virtual void SetOrigin(Vector2 origin)
	{
		// Scaling happens before the offset, so the origin itself is not scaled, e.g. x 100 with
		// width factor 1.5 and origin x 512 gives 662.
		startPoint.x *= ScreenManager.ScreenWidthFactor;
		startPoint.y *= ScreenManager.ScreenHeightFactor;
		endPoint.x *= ScreenManager.ScreenWidthFactor;
		endPoint.y *= ScreenManager.ScreenHeightFactor;
        startPoint.Set(startPoint.x + origin.x, startPoint.y + origin.y);
        endPoint.Set(endPoint.x + origin.x, endPoint.y + origin.y);

        if ( m_bIsBezierCurve )
        {
			controlPointA.x *= ScreenManager.ScreenWidthFactor;
			controlPointA.y *= ScreenManager.ScreenHeightFactor;
			controlPointB.x *= ScreenManager.ScreenWidthFactor;
			controlPointB.y *= ScreenManager.ScreenHeightFactor;
			controlPointA.Set(controlPointA.x + origin.x, controlPointA.y + origin.y);
            controlPointB.Set(controlPointB.x + origin.x, controlPointB.y + origin.y);
        }

		endPointInScreenSpace = new Vector2();
	}

	public Vector2 GetEndPointInScreenSpace()
	{
		return endPointInScreenSpace;
	}

    public Vector2[] GetLinePointsForVectrosity()
    {
        if (m_bIsBezierCurve)
        {
            // The start, control, end, control order is the anchor-control pairing that
            // Vectrosity's MakeCurve takes for one four-point curve.
            return new Vector2[]
            {   
                startPoint,
                controlPointA,
                endPoint,
                controlPointB
            };
        }

        return new Vector2[]
        {   
            startPoint,         
            endPoint
        };          
    }
}
