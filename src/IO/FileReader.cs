/*
 * Reads a text resource through Resources.Load and returns a copy of its text; it returns false,
 * with data_OUT set to null, when the path is null or doesn't load as a TextAsset.
 */
using UnityEngine;

namespace IO
{
   public class FileReader
   {
      //-----------------------------------------------------------------------
      public static bool Load(string filename, ref string data_OUT)
      {
         bool bResult = true;

         data_OUT = null;
         if (filename == null)
            return false;
         TextAsset textAsset = Resources.Load(filename) as TextAsset;
         if (textAsset == null)
            return false;
         data_OUT = string.Copy(textAsset.text);
         // The text has already been copied, so the asset can be unloaded before returning.
         Resources.UnloadAsset(textAsset);
         return bResult;
      }
   }
}
