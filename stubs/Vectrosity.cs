// Stand-in for the Vectrosity line-drawing plug-in for Unity (which can't be had here): lines keep
// their points, width, colour and end cap, and curves are computed, but nothing is rendered. Only
// the members the game's scripts call, plus IsDestroyed to tell a destroyed line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
    }

    public enum Joins
    {
        Fill,
    }

    public enum EndCap
    {
        Mirror,
    }

    public class VectorLine
    {
        private static readonly HashSet<string> s_EndCaps = new HashSet<string>();

        public string name;
        public List<Vector2> points2;
        public float lineWidth;
        public string endCap;
        private Color32 m_Color = Color.white;

        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points2 = points;
            lineWidth = width;
        }

        public bool IsDestroyed { get; private set; }

        /// <summary>One colour for every segment.</summary>
        public void SetColor(Color32 color)
        {
            m_Color = color;
        }

        public Color32 GetColor(int index)
        {
            return m_Color;
        }

        /// <summary>
        /// Fills points 0 to segments along the cubic Bezier from anchor 1 to anchor 2; the points
        /// come as anchor 1, control 1, anchor 2, control 2 (control 2 lying next to anchor 2).
        /// </summary>
        public void MakeCurve(Vector2[] curvePoints, int segments)
        {
            if (curvePoints == null || curvePoints.Length != 4)
            {
                throw new ArgumentException("MakeCurve needs four points");
            }
            if (segments < 1)
            {
                throw new ArgumentOutOfRangeException("segments");
            }
            Vector2 p0 = curvePoints[0];
            Vector2 p1 = curvePoints[1];
            Vector2 p2 = curvePoints[3];
            Vector2 p3 = curvePoints[2];
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments;
                float u = 1f - t;
                Vector2 point = p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
                if (i < points2.Count)
                {
                    points2[i] = point;
                }
                else
                {
                    points2.Add(point);
                }
            }
        }

        /// <summary>A renderer's work: nothing to show here.</summary>
        public void Draw()
        {
        }

        /// <summary>Destroys each line; the list itself is left as it is.</summary>
        public static void Destroy(List<VectorLine> lines)
        {
            if (lines == null)
            {
                return;
            }
            foreach (VectorLine line in lines)
            {
                if (line != null)
                {
                    line.IsDestroyed = true;
                }
            }
        }

        public static void SetEndCap(string name, EndCap capType, Texture2D lineTexture, Texture2D capTexture)
        {
            s_EndCaps.Add(name);
        }

        public static void RemoveEndCap(string name)
        {
            s_EndCaps.Remove(name);
        }
    }
}
