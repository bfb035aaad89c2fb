/*
 * Groups the strokes of one letter and forwards a shared origin to each Line; the list is not
 * created here, so LineList must be assigned before AddLine or SetOrigin.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HairyPhonics
{
    public class Letter
    {
        // --- MEMBER VARIABLES ---
        private List<Line> mLineList;

        // --- PROPERTIES ---
        public List<Line> LineList
        {
            get { return mLineList; }
            set { mLineList = value; }
        }

		// --- MEMBER FUNCTIONS ---
		public void AddLine(Line line)
		{
			mLineList.Add(line);
		}

		public void SetOrigin(Vector2 fv2Origin)
		{
			for (int i = 0; i < mLineList.Count; i++)
			{
				mLineList[i].SetOrigin(fv2Origin);
			}
		}
	}
}
