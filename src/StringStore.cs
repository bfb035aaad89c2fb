/*
 * Loads key and value text from a Strings text resource into a dictionary once and hands out
 * values by key, through one shared instance found in the scene or created on first use. GetString
 * also turns <nl> markers into line breaks.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringStore : MonoBehaviour
{
    public static StringStore Instance
    {
        get
        {
            if (instance == null)
            {
                // A StringStore placed in the scene is reused, else one is made here; either is
                // initialised at once, as a caller may ask for a string before its Start runs.
                instance = FindObjectOfType(typeof(StringStore)) as StringStore;

                if (instance == null)
                {
                    instance = new GameObject("StringStore", typeof(StringStore)).GetComponent(typeof(StringStore)) as StringStore;
                }
                instance.Initialise();
            }
            return instance;
        }
    }

    /// <summary>
    /// The initialised flag makes this run once, so the calls from Instance and from Start do not
    /// read the resource twice.
    /// </summary>
    public void Initialise()
    {
        if (!initialised)
        {
            initialised = true;
            strings = new Dictionary<string, string>();
            
            ReadTextFile();
        }
    }

    /// <summary>
    /// Each line is split at every colon and only the first two pieces are kept, so "title: a:b"
    /// gives key "title" and value "a". Lines starting with / or lacking a colon are skipped, Trim
    /// also drops a trailing carriage return, and a repeated key makes Add throw, which is logged
    /// while the first value stays.
    /// </summary>
    private void ReadTextFile()
    {
        TextAsset ta = Resources.Load("Strings") as TextAsset;

        if (ta != null)
        {
            string[] allText = ta.text.Split('\n');
            foreach(string one in allText)
            {
                if (!one.StartsWith("/") && one.Contains(":") )
                {
                    string[] parts = one.Split(':');
                    try
                    {
                        strings.Add(parts[0].Trim(), parts[1].Trim());
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogWarning("Problem reading line: " + ex.Message);
                    }
                }
            }
        }

        foreach(string key in strings.Keys)
        {
            Debug.Log(key);
        }
    }

    public static string ConvertPlaceholders(string input)
    {
        input = input.Replace("<nl>", System.Environment.NewLine);
        return input;
    }

    public string GetString(string id)
    {
        if (strings.ContainsKey(id))
        {
            string output = strings[id];

            output = ConvertPlaceholders(output);

            return output;
        }

        Debug.LogWarning(string.Format("Cannot read {0} from strings", id));
        return string.Empty;
    }

    /// <summary>
    /// Collects id, then id01, id02 and so on, stopping at the first missing number: with hint,
    /// hint01 and hint03 it returns two strings. Values come back without ConvertPlaceholders.
    /// </summary>
    public string[] GetStrings(string id)
    {
        List<string> result = new List<string>();
        int index = 0;
        bool cont = true;
        string currentId = string.Empty;

        if (strings.ContainsKey(id))
        {
            result.Add(strings[id]);
        }

        while(cont)
        {
            index++;
            currentId = id + index.ToString("00");
            Debug.Log(currentId);

            if (strings.ContainsKey(currentId))
            {
                result.Add(strings[currentId]);
            }
            else
            {
                cont = false;
            }
        }

        return result.ToArray();
    }

	// Use this for initialization
	void Start () 
    {
        Initialise();
	}

    #region Data members
    private static StringStore instance;
    private bool initialised = false;

    Dictionary<string, string> strings;
    #endregion
}
