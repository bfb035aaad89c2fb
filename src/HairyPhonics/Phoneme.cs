/*
 * A named, ordered list of letters that the trace renderer walks by index through NumLetters and
 * GetLetter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HairyPhonics
{
    public class Phoneme
    {
        string m_Name;
        private List<Letter> m_LetterList;

        public Phoneme(string name)
        {
            m_Name = name;
            m_LetterList = new List<Letter>();
        }

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

        public void AddLetter(Letter letter)
        {
            m_LetterList.Add(letter);
        }

        public void Clear()
        {
            m_LetterList.Clear();
        }

        public int NumLetters
        {
            get { return m_LetterList.Count; }
        }

        public Letter GetLetter(int nLetterIndex)
        {
            // An index at or past the count yields null; a negative index reaches the list and
            // throws.
            if ( nLetterIndex < m_LetterList.Count )
            {
                return m_LetterList[nLetterIndex];
            }

            return null;
        }
    }
}
