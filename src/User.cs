/*
 * Keeps one user's saved values in a SAMDataStore read from UserData.xml inside a folder named
 * after the user id under the persistent data path. All values share the MainStore collection; Get
 * calls add missing keys with a default, Set calls change memory only, and Save writes them out.
 */
using UnityEngine;
using System.IO;

public static class User
{
    private static string userId = "default";
    private static string dataStoreCollectionName = "MainStore";

    private static SAMDataStore dataStore;

	/// <summary>
	/// Clears every collection, not only MainStore, then writes the empty store out.
	/// </summary>
	public static void ResetData()
    {
        DataStore.Clear();
        Save();
	}

    /// <summary>
    /// Counts the user folders other than this user's; GetDirectories returns full paths, so each
    /// folder's name is compared with UserId.
    /// </summary>
    public static int Index
    {
        get
        {
            string dataFolder = Application.persistentDataPath;
            int i=0;
            foreach(string folder in Directory.GetDirectories(dataFolder))
            {
                if (Path.GetFileName(folder) != UserId)
                {
                    i++;
                }
            }
            return i;
        }
    }

    /// <summary>
    /// Setting the id replaces the store with the one loaded for the new id, so unsaved values of
    /// the previous user are dropped.
    /// </summary>
    public static string UserId
    {
        get
        {
            return userId;
        }
        set
        {
            userId = value;

            dataStore = SAMDataStore.Load(DataFile);
        }
    }

    /// <summary>
    /// An empty name is ignored, and a name that differs from the current folder only in letter
    /// case is skipped. The folder moves before UserId is set, so the reload in its setter finds
    /// the data at the new place.
    /// </summary>
    public static void UpdateUserID(string newName)
    {
        if (newName != string.Empty)
        {
            string newFolder = Path.Combine(Application.persistentDataPath, newName);

            if (PersistentDataFolder.ToLower() != newFolder.ToLower())
            {
                Directory.Move(PersistentDataFolder, newFolder);
                UserId = newName;
            }
        }
    }

    private static string DataFile
    {
        get
        {
            string output = Path.Combine(UserId, "UserData.xml");
            return output;
        }
    }

    /// <summary>
    /// Loaded on first use, so values read before UserId is set come from the default user's file.
    /// </summary>
    private static SAMDataStore DataStore
    {
        get
        {
            if (dataStore == null)
            {
                dataStore = SAMDataStore.Load(DataFile);
            }
            return dataStore;
        }
    }

    /// <summary>
    /// The store's file path runs through the user folder, and its StreamWriter creates no folders.
    /// </summary>
    public static void Save()
    {
        // Make sure the data folder for this user exists.
        EnsurePersistentDataFolderExists();

        DataStore.Save();
        Debug.Log("Save");
    }

    #region Int Get and Sets

    /// <summary>
    /// A missing key returns 0 and also stores "0" under that key.
    /// </summary>
    public static int GetInt(string key)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsInt(key, 0);
    }
    public static void SetInt(string key, int value)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(key, value);
    }

    #endregion

    #region String Get and Sets

    public static string GetString(string key)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsString(key, string.Empty);
    }
    public static void SetString(string key, string value)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(key, value);
    }

    #endregion

    #region Bool Get and Sets

    public static bool GetBool(string key)
    {
        return DataStore.SAMDataCollection(dataStoreCollectionName).GetValueAsBool(key, false);
    }
    public static void SetBool(string key, bool value)
    {
        DataStore.SAMDataCollection(dataStoreCollectionName).SetValue(key, value);
    }

    #endregion

    public static void EnsurePersistentDataFolderExists()
    {
        if (Directory.Exists(PersistentDataFolder) == false)
        {
            Directory.CreateDirectory(PersistentDataFolder);
        }
    }

    public static string PersistentDataFolder
    {
        get
        {
            string folder = Path.Combine(Application.persistentDataPath, UserId);
            return folder;
        }
    }
}
