/*
 * Fills a caller-supplied dictionary with one LetterBlockData for each element of a JSON
 * resource's "letter_blocks" array, keyed by letter_block_id. GameDataParser later looks ids up in
 * the same dictionary, so this Parse has to run first. Parse loads the text through IO.FileReader,
 * and ParseData checks the root and the array before passing each element to ParseLetterBlock.
 * Parsing stops at the first element that lacks a required key, and blocks added before that
 * element stay in the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LetterBlockDataParser
{
   private string m_JsonDataFilePath = string.Empty;

   /// <summary>
   /// Filled in place and never cleared here, so entries already present when Parse runs remain
   /// alongside the new ones.
   /// </summary>
   private Dictionary<string, LetterBlockData> mLetterBlockDataStore;

   //-----------------------------------------------------------------------
   public LetterBlockDataParser (string path, Dictionary<string, LetterBlockData> letterBlockDataStore)
    {
        m_JsonDataFilePath = path;
        mLetterBlockDataStore = letterBlockDataStore;
   }

   //-----------------------------------------------------------------------
   public bool Parse()
   {
      bool bResult = true;
      string letterBlockDataRaw = string.Empty;

      //Load the raw json
      bResult = LoadData(ref letterBlockDataRaw);
      // A false load means the resource is missing or isn't a TextAsset; nothing is logged for it.
      if (bResult == false)
         return false;

      return ParseData(letterBlockDataRaw);
   }

   //-----------------------------------------------------------------------
   private bool LoadData(ref string data_OUT)
   {
        return IO.FileReader.Load(m_JsonDataFilePath, ref data_OUT);
    }

   //-----------------------------------------------------------------------
   private bool ParseData(string data)
   {
      SimpleJSON.JSONNode rootNode = SimpleJSON.JSON.Parse(data);

      if (rootNode == null)
      {
         Debug.LogError("Unable to parse raw JSON!");
         return false;
      }

      SimpleJSON.JSONNode jsonNode = rootNode["letter_blocks"];
      if(jsonNode == null)
      {
         Debug.LogError("Unable to find \"letter_blocks\" node!");
         return false;
      }
      // Null when "letter_blocks" exists but isn't an array.
      SimpleJSON.JSONArray letterBlocksNode = jsonNode.AsArray;
      if (letterBlocksNode == null)
      {
         Debug.LogError("Array not found!");
         return false;
      }

      // Order doesn't matter to lookups, since entries are keyed by id, but a failing element
      // leaves the earlier ones added.
      for(int i = 0; i < letterBlocksNode.Count; i++)
      {
         if (ParseLetterBlock(letterBlocksNode[i]) == false)
            return false;
      }

      return true;
   }

   //-----------------------------------------------------------------------
   private bool ParseLetterBlock(SimpleJSON.JSONNode letterBlockNode)
   {
      SimpleJSON.JSONNode jsonNode;
      // A new instance per element, added to the store only after all five keys are found, so a
      // partly read block never reaches the dictionary.
      LetterBlockData letterBlockData = new LetterBlockData();

      jsonNode = letterBlockNode["letter_block_id"];
      if (jsonNode == null)
      {
         Debug.LogError("Unable to find \"letter_block_id\" node!");
         return false;
      }
      letterBlockData.LetterBlockId = jsonNode.Value;

      jsonNode = letterBlockNode["name"];
      if (jsonNode == null)
      {
         Debug.LogError("Unable to find \"name\" node!");
         return false;
      }
      letterBlockData.Name = jsonNode.Value;

        jsonNode = letterBlockNode["image"];
        if (jsonNode == null)
        {
            Debug.LogError("Unable to find \"image\" node!");
            return false;
        }
        letterBlockData.Image = jsonNode.Value;

        jsonNode = letterBlockNode["highlighted_image"];
        if (jsonNode == null)
        {
            Debug.LogError("Unable to find \"highlighted_image\" node!");
            return false;
        }
        letterBlockData.HighlightedImage = jsonNode.Value;

        jsonNode = letterBlockNode["sound_id"];
        if (jsonNode == null)
      {
         Debug.LogError("Unable to find \"sound_id\" node!");
         return false;
      }
      letterBlockData.SoundId = jsonNode.Value;

      // Dictionary.Add throws ArgumentException when the id is already present, and Parse doesn't
      // catch it, so a repeated letter_block_id ends parsing with an exception instead of a false
      // return.
      mLetterBlockDataStore.Add(letterBlockData.LetterBlockId, letterBlockData);

      return true;
   }
}
