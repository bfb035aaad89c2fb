using System.Collections.Generic;
using UnityEngine;

public class WordScrambler
{
    /// <summary>
    /// Returns a reordering in which every item moves off its original index where possible. Only
    /// the last slot can be left holding its own item. A 0-item list gives an empty list.
    /// </summary>
    public static List<T> ScrambleItems<T>(List<T> itemList)
    {
        List<T> scrambledList = new List<T>();
        List<int> scrambledOrder = new List<int>();

        List<int> allIndices = new List<int>();
        List<int> availableIndices = new List<int>();

        int nMovedIndex = 0;

        // Temp create all possible indices
        for (int nCounter = 0; nCounter < itemList.Count; ++nCounter)
            allIndices.Add(nCounter);

        // Do a scrambled order make each item in the item list is not placed at their original index
        for (int nIndex = 0; nIndex < itemList.Count; ++nIndex)
        {
            availableIndices.Clear();

            // Find possible new indices for each item in word list
            for (int nIndicesCounter = 0; nIndicesCounter < allIndices.Count; ++nIndicesCounter)
            {
                // Excluding the current index stops an item landing back in its own slot.
                if (allIndices[nIndicesCounter] != nIndex)
                    availableIndices.Add(allIndices[nIndicesCounter]);
            }

            if (availableIndices.Count > 0)
            { // If there are other indices to move item 
                nMovedIndex = availableIndices[Random.Range(0, availableIndices.Count)];
                scrambledOrder.Add(nMovedIndex);
            }
            else
            { // No other indices available keep in same place
                // Only the current index remains, so the item must stay put. For 3 items, drawing
                // 1 then 0 leaves just index 2 for slot 2.
                nMovedIndex = allIndices[0];
                scrambledOrder.Add(nMovedIndex);
            }

            // Each index is taken once, so the result is a permutation with no duplicates.
            allIndices.Remove(nMovedIndex);
        }

        for (int nIndex = 0; nIndex < scrambledOrder.Count; ++nIndex)
            scrambledList.Add(itemList[scrambledOrder[nIndex]]);

        return scrambledList;
    }
}
