/*
 * Builds a GameData of levels from a JSON text resource and resolves each word's letter-block ids
 * against a dictionary that LetterBlockDataParser must already have filled. Parse first checks
 * that the dictionary holds entries, then loads the text through IO.FileReader. ParseData then
 * walks the "levels" array and hands each element to ParseLevel, which uses ParsePhonic, ParseWord
 * and ParseTwoPartTranslation for its nested arrays. A missing required key logs an error and
 * makes Parse return false, but levels added before the failure stay in GameData. Results are
 * appended to the GameData made in the constructor, so calling Parse twice adds every level again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataParser
{
   /// <summary>
   /// Resource path handed unchanged to IO.FileReader.Load.
   /// </summary>
   private string m_GameDataFilePath = string.Empty;

   /// <summary>
   /// Parsing appends to whatever object this holds when Parse runs, so a GameData assigned through
   /// the setter receives the levels instead of the constructor's one.
   /// </summary>
   private GameData mGameData;
   public GameData GameData
   {
      get
      {
         return mGameData;
      }
      set
      {
         mGameData = value;
      }
   }

   /// <summary>
   /// Kept by reference, not copied: this is the same dictionary the letter-block parser fills,
   /// keyed by letter_block_id, and ParseWord only reads from it.
   /// </summary>
   private Dictionary<string, LetterBlockData> mLetterBlockDataStore;

   //-----------------------------------------------------------------------
   public GameDataParser(string path, Dictionary<string, LetterBlockData> letterBlockDataStore)
   {
        m_GameDataFilePath = path;
      // Created up front so the GameData property is never null, even before Parse or after a
      // failed Parse.
      mGameData = new GameData();

      mLetterBlockDataStore = letterBlockDataStore;
   }

   //-----------------------------------------------------------------------
   public bool Parse()
   {
      bool bResult = true;
      string levelDataRaw = string.Empty;

      // With no entries every lookup in ParseWord would fail, so Parse stops before it even reads
      // the level file.
      if ((mLetterBlockDataStore == null) ||
          (mLetterBlockDataStore.Count == 0))
      {
         Debug.LogError("Data store not loaded - run the LetterBlockDataParser first!");
         return false;
      }

      //Load the raw json
      bResult = LoadData(ref levelDataRaw);
      // The loader returns false for a null path or a resource that isn't a TextAsset, and it logs
      // nothing in either case.
      if (bResult == false)
         return false;

      return ParseData(levelDataRaw);
   }

   //-----------------------------------------------------------------------
   private bool LoadData(ref string data_OUT)
   {
        return IO.FileReader.Load(m_GameDataFilePath, ref data_OUT);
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

      // AsArray gives null when "levels" is missing or holds something other than an array, such
      // as an object.
      SimpleJSON.JSONArray levelsNode = rootNode["levels"].AsArray;
      if(levelsNode == null)
      {
         Debug.LogError("Unable to parse levels!");
         return false;
      }

      SimpleJSON.JSONNode jsonNode;
      // Levels are added in file order; LevelIndex comes from each entry's "level_index", not from
      // i.
      for (int i = 0; i < levelsNode.Count; i++)
      {
         LevelData levelData = new LevelData();         
         jsonNode = levelsNode[i];
         // The first bad level ends parsing, and the levels before it are already in
         // LevelDataList.
         if (ParseLevel(jsonNode, levelData) == false)
            return false;

         mGameData.LevelDataList.Add(levelData);
      }

      return true;
   }

   //-----------------------------------------------------------------------
   private bool ParseLevel(SimpleJSON.JSONNode levelNode, LevelData levelData)
   {
      SimpleJSON.JSONNode node;

      node = levelNode["level_index"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"level_index\" in json data!");
         return false;
      }
      // AsInt converts the node's value, so a quoted number such as "3" also gives 3.
      levelData.LevelIndex = node.AsInt;

       node = levelNode["letter_block_colour"];
       if (node == null)
       {
           Debug.LogError("Unable to find object \"letter_block_colour\" in json data!");
           return false;
       }
       levelData.LetterBlockColour = node.Value;

       node = levelNode["hairy_skeleton"];
       if (node == null)
       {
           Debug.LogError("Unable to find object \"hairy_skeleton\" in json data!");
           return false;
       }
       levelData.HairySkeleton = node.Value;


       node = levelNode["background_image"];
       if (node == null)
       {
           Debug.LogError("Unable to find object \"background_image\" in json data!");
           return false;
       }
       levelData.BackgroundImage = node.Value;

       node = levelNode["left_bookend"];
       if (node == null)
       {
           Debug.LogError("Unable to find object \"left_bookend\" in json data!");
           return false;
       }
       levelData.LeftBookend = node.Value;

       node = levelNode["right_bookend"];
       if (node == null)
       {
           Debug.LogError("Unable to find object \"right_bookend\" in json data!");
           return false;
       }
       levelData.RightBookend = node.Value;

       // The two overlays are optional; when they are absent the fields keep whatever value
       // LevelData starts with.
       node = levelNode["left_bookend_overlay"];
       if (node != null)
       {
           levelData.LeftBookendOverlay = node.Value;
       }

       node = levelNode["right_bookend_overlay"];
       if (node != null)
       {
           levelData.RightBookendOverlay = node.Value;
       }

       // Required like the bookends, even though it is read after the optional overlays.
       node = levelNode["hairy_sled"];
       if (node == null)
       {
           Debug.LogError("Unable to find object \"hairy_sled\" in json data!");
           return false;
       }
       levelData.HairySled = node.Value;
       
       //---
       node = levelNode["phonics"];
       if (node == null)
      {
         Debug.LogError("Unable to find object \"phonics\" in json data!");
         return false;
      }
      SimpleJSON.JSONArray phonicsNode = node.AsArray;
      if (phonicsNode == null)
      {
         Debug.LogError("object is not an array!");
         return false;
      }
      // Only PhonicList gets a null guard; WordList and twoPartTranslations are used as LevelData
      // provides them.
      if (levelData.PhonicList == null)
         levelData.PhonicList = new List<PhonicData>();

      PhonicData phonicData;
      for (int i = 0; i < phonicsNode.Count; i++)
      {
         phonicData = new PhonicData();
         if (ParsePhonic(phonicsNode[i], phonicData) == false)
            return false;
         // PhonicIndex is the element's position in the array and is set after a successful parse,
         // so the third entry gets 2 whatever its letter_block_index is.
         phonicData.PhonicIndex = i;
         levelData.PhonicList.Add(phonicData);
      }
       //---
       node = levelNode["words"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"words\" in json data!");
         return false;
      }      
      SimpleJSON.JSONArray wordsNode = node.AsArray;
      if (wordsNode == null)
      {
         Debug.LogError("object is not an array!");
         return false;
      }

      WordData wordData;
      // Words keep their JSON order, and each one needs all of its letter blocks to resolve before
      // it is added.
      for (int i = 0; i < wordsNode.Count; i++)
      {
         wordData = new WordData();
         if (ParseWord(wordsNode[i], wordData) == false)
            return false;

         levelData.WordList.Add(wordData);
      }

    // Silent endings are now false by default, or true if specified in the json
    node = levelNode["silent_endings"];
    levelData.silentEndings = node.AsBool;

    // Optional section whose elements go through ParseTwoPartTranslation, which never fails, so
    // this part cannot make the level fail.
    node = levelNode["two_part_translations"];
    if (node != null)
    {
        SimpleJSON.JSONArray array = node.AsArray;

        foreach (SimpleJSON.JSONNode item in array)
        {
            TwoPartWordData data = ParseTwoPartTranslation(item);
            levelData.twoPartTranslations.Add(data);
        }
    }

    return true;
   }

   //-----------------------------------------------------------------------
   private bool ParsePhonic(SimpleJSON.JSONNode phonicNode, PhonicData phonicData)
   {
      SimpleJSON.JSONNode node;

      node = phonicNode["name"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"phoneme\" in json data!");
         return false;
      }
      phonicData.PhonicName = node.Value;

      node = phonicNode["letter_block_index"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"letter_block_index\" in json data!");
         return false;
      }
      // AsInt conversion, as with level_index.
      phonicData.LetterBlockIndex = node.AsInt;

      node = phonicNode["letter_trace_filename"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"letter_trace_filename\" in json data!");
         return false;
      }
      phonicData.TraceFileName = node.Value;

      return true;
   }

   //-----------------------------------------------------------------------
   private bool ParseWord(SimpleJSON.JSONNode wordNode, WordData wordData)
   {
      SimpleJSON.JSONNode node;

      node = wordNode["word"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"word\" in json data!");
         return false;
      }
      wordData.Word = node.Value;

      node = wordNode["image"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"image\" in json data!");
         return false;
      }
      wordData.Image = node.Value;

      node = wordNode["sound_id"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"sound_id\" in json data!");
         return false;
      }
      wordData.SoundId = node.Value;

      //-------------
      node = wordNode["letter_blocks"];
      if (node == null)
      {
         Debug.LogError("Unable to find object \"letter_blocks\" in json data!");
         return false;
      }
      SimpleJSON.JSONArray letterBlocksNode = node.AsArray;
      if (letterBlocksNode == null)
      {
         Debug.LogError("object is not an array!");
         return false;
      }
      string lbInstanceId;
      LetterBlockData letterBlockData;
      for (int i = 0; i < letterBlocksNode.Count; i++)
      {
         // Each element is a bare id string, so ["a_1", "a_1"] yields the same store entry twice,
         // in that order.
         lbInstanceId = letterBlocksNode[i].Value;
             // Logs every id before its lookup, so the last id logged before an error is the one
             // that failed.
             Debug.Log(lbInstanceId);

          // An unknown id leaves the block null, which the check below reports.
          mLetterBlockDataStore.TryGetValue(lbInstanceId, out letterBlockData);
         if (letterBlockData == null)
         {
            Debug.LogError("Letter block \"" + lbInstanceId + "\" not found!");
            return false;
         }
         // Adds the store's own instance, which every word naming that id shares.
         wordData.LetterBlockList.Add(letterBlockData);
      }

      return true;
   }

    private TwoPartWordData ParseTwoPartTranslation(SimpleJSON.JSONNode data)
    {
        // Neither key is checked for presence, unlike the other parse methods.
        TwoPartWordData result = new TwoPartWordData {
            block = data["block"].Value,
            sound = data["sound"].Value
        };
        return result;
    }
}
