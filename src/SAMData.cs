/*
 * Keeps named text values grouped in named collections and saves the whole set as XML, either to a
 * file under the persistent data path or to one PlayerPrefs key. SAMDataStore owns the collections
 * and does loading and saving; SAMDataCollection owns its items and converts typed values to and
 * from text. A lookup for a missing collection or item creates it, so reading a value also adds it
 * to what the next Save writes. File name and PlayerPrefs key are not part of the XML, so both
 * load methods set them after reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The Xml attribute names on these classes fix the element and attribute names in saved data;
/// renaming them means existing saves no longer map onto these properties.
/// </summary>
[XmlRoot("SAMDataCollection")]
public class SAMDataCollection
{
    /// <summary>
    /// The list starts empty so lookups and adds work on a new collection before anything is
    /// loaded.
    /// </summary>
    public SAMDataCollection()
    {
        dataItems = new List<SAMDataItem>();
    }

    #region Properties

    [XmlAttribute("CollectionName")]
    public string CollectionName
    {
        get 
        {
            return this.collectionName; 
        }
        set
        {
            this.collectionName = value;
        }
    }

    [XmlArray("DataItems")]
    [XmlArrayItem("DataItem")]
    public List<SAMDataItem> DataItems
    {
        get { return this.dataItems; }
        set { this.dataItems = value; }
    }

    #endregion

    public void Clear()
    {
        DataItems.Clear();
    }

    /// <summary>
    /// Returns the first item whose name matches with case-sensitive ==. When none does, it adds a
    /// new item holding defaultValue and returns it, so every getter and setter also inserts
    /// missing keys.
    /// </summary>
    private SAMDataItem GetItemFromArray(string dataItemName, string defaultValue)
    {
        foreach (SAMDataItem item in dataItems)
        {
            if (item.DataItemName == dataItemName)
            {
                return item;
            }
        }

        // Not found so we're going to create a new datatitem for ourselves
        SAMDataItem newItem = new SAMDataItem();
        newItem.DataItemName = dataItemName;
        newItem.DataItemValue = defaultValue.ToString();
        dataItems.Add(newItem);

        return newItem;
    }

    #region String Members

    /// <summary>
    /// Passing the new value as the default means a new item is created already holding it; the
    /// assignment after covers an existing item.
    /// </summary>
    public void SetValue(string dataItemName, string dataItemValue)
    {
        SAMDataItem item = GetItemFromArray(dataItemName, dataItemValue);
        item.DataItemValue = dataItemValue;
    }

    public string GetValueAsString(string dataItemName, string defaultValue)
    {
        SAMDataItem item = GetItemFromArray(dataItemName, defaultValue);
        return item.DataItemValue;
    }

    #endregion

    #region float Members

    /// <summary>
    /// Written with the invariant culture so the text reads back the same under any device locale:
    /// 1.5 is stored as "1.5", not "1,5".
    /// </summary>
    public void SetValue(string dataItemName, float dataItemValue)
    {
        string realValue = dataItemValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        SAMDataItem item = GetItemFromArray(dataItemName, realValue);
        item.DataItemValue = realValue;
    }

    /// <summary>
    /// A missing key is added holding defaultValue's text, which parses back to defaultValue.
    /// Stored text that is not a number makes float.Parse throw.
    /// </summary>
    public float GetValueAsFloat(string dataItemName, float defaultValue)
    {
        System.Globalization.CultureInfo invariantCult = System.Globalization.CultureInfo.InvariantCulture;

        string realValue = defaultValue.ToString(invariantCult);
        SAMDataItem item = GetItemFromArray(dataItemName, realValue);

        float i = float.Parse(item.DataItemValue, invariantCult);
        return i;
    }
    #endregion

    #region Integer Members

    public void SetValue(string dataItemName, int dataItemValue)
    {
        string realValue = dataItemValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        SAMDataItem item = GetItemFromArray(dataItemName, realValue);
        item.DataItemValue = realValue;
    }

    #endregion

    #region Date Time Members

    /// <summary>
    /// Stored with a year-month-day hours:minutes:seconds pattern; fractions of a second are
    /// dropped, so a value read back can differ from the one set by under a second.
    /// </summary>
    public void SetValue(string dataItemName, DateTime dataItemValue)
    {
        string defValueDateString = dataItemValue.ToString("yyyy-MM-dd HH:mm:ss");
        string realValue = defValueDateString;

        SAMDataItem item = GetItemFromArray(dataItemName, realValue);
        item.DataItemValue = realValue;
    }

    /// <summary>
    /// A missing key is added holding defaultValue in the same pattern, then the stored text goes
    /// through DateTime.Parse, so the result has whole seconds.
    /// </summary>
    public DateTime GetValueAsDateTime(string dataItem, DateTime defaultValue)
    {
        string defValueDateString = defaultValue.ToString("yyyy-MM-dd HH:mm:ss");
        SAMDataItem item = GetItemFromArray(dataItem, defValueDateString);

        DateTime realValue = DateTime.Parse(item.DataItemValue);

        return realValue;
    }

    /// <summary>
    /// Same path as GetValueAsFloat with int.Parse: an unknown key with default 0 is stored as "0"
    /// and 0 is returned.
    /// </summary>
    public int GetValueAsInt(string dataItemName, int defaultValue)
    {
        System.Globalization.CultureInfo invariantCult = System.Globalization.CultureInfo.InvariantCulture;
        string defaultValueString = defaultValue.ToString(invariantCult);

        SAMDataItem item = GetItemFromArray(dataItemName, defaultValueString);
        int i = int.Parse(item.DataItemValue, invariantCult);

        return i;
    }

    #endregion

    #region Bool Members

    /// <summary>
    /// The text is "True" or "False"; bool.Parse in GetValueAsBool accepts either letter case.
    /// </summary>
    public void SetValue(string dataItemName, bool dataItemValue)
    {
        string realValue = dataItemValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        SAMDataItem item = GetItemFromArray(dataItemName, realValue);
        item.DataItemValue = realValue;
    }

    public bool GetValueAsBool(string dataItemName, bool defaultValue)
    {
        System.Globalization.CultureInfo invariantCult = System.Globalization.CultureInfo.InvariantCulture;
        string realValue = defaultValue.ToString(invariantCult);

        SAMDataItem item = GetItemFromArray(dataItemName, realValue);
        bool i = bool.Parse(item.DataItemValue);

        return i;
    }

    #endregion

    #region Member Variables
    private List<SAMDataItem> dataItems;
    private string collectionName;
    #endregion
}

/// <summary>
/// One name and value pair, both kept as text and written as attributes of a DataItem element.
/// </summary>
public class SAMDataItem
{
    [XmlAttribute("DataItemName")]
    public string DataItemName
    {
        get
        {
            return dataItemName;
        }
        set
        {
            dataItemName = value;
        }
    }

    [XmlAttribute("DataItemValue")]
    public string DataItemValue
    {
        get
        {
            return dataItemValue;
        }
        set
        {
            dataItemValue = value;
        }
    }

    private string dataItemName = string.Empty;
    private string dataItemValue = string.Empty;
}

[XmlRoot("DataStore")]
public class SAMDataStore
{
    public SAMDataStore()
    {
        dataCollections = new List<SAMDataCollection>();
        Debug.Log(Application.persistentDataPath);
    }

    public void SetFileName(string fileName)
    {
        this.fileName = fileName;
    }

    [XmlArray("DataCollectons")]
    [XmlArrayItem("DataCollection")]
    public List<SAMDataCollection> DataCollections
    {
        get
        {
            return this.dataCollections;
        }
        set
        {
            this.dataCollections = value;
        }
    }

    /// <summary>
    /// Empties each collection before dropping the list, so a collection object still held
    /// elsewhere is left empty too.
    /// </summary>
    public void Clear()
    {
        foreach (SAMDataCollection item in DataCollections)
        {
            item.Clear();
        }

        DataCollections.Clear();
    }

    /// <summary>
    /// Same find-or-create rule as GetItemFromArray: the first collection with this name, or a new
    /// empty one added to the store.
    /// </summary>
    public SAMDataCollection SAMDataCollection(string collectionName)
    {
        foreach (SAMDataCollection item in dataCollections)
        {
            if (item.CollectionName == collectionName)
            {
                return item;
            }
        }

        // Not found so we're going to create a new collection for ourselves
        SAMDataCollection newCollection = new SAMDataCollection();
        newCollection.CollectionName = collectionName;
        dataCollections.Add(newCollection);

        return newCollection;

    }

    /// <summary>
    /// Serializes the public properties; fileName, usingPlayerPrefs and playerPrefsName are private
    /// fields and are not written.
    /// </summary>
    public string XmlString()
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(SAMDataStore));
        StringWriter writer = new StringWriter();
        xmlSerializer.Serialize(writer, this);
        writer.Close();
        return writer.ToString();
    }

    public static SAMDataStore CreateFromString(string xml)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(SAMDataStore));
        XmlReaderSettings settings = new XmlReaderSettings();
        // With no resolver, the reader fetches no external documents or entities named in the XML.
        settings.XmlResolver = null;
        using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
        {
            return (SAMDataStore)xmlSerializer.Deserialize(reader);
        }
    }

    public string SaveFileName
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }

    /// <summary>
    /// Writes to the PlayerPrefs key when the store came from PlayerPrefs, otherwise replaces the
    /// file at SaveFileName. StreamWriter creates no folders, so any folder in fileName must
    /// already exist.
    /// </summary>
    public void Save()
    {
        if (usingPlayerPrefs)
        {
            PlayerPrefs.SetString(playerPrefsName, XmlString());
        }
        else
        {
            using (StreamWriter writer = new StreamWriter(SaveFileName))
            {
                writer.Write(XmlString());
                writer.Close();
            }
        }
    }

    /// <summary>
    /// "none" marks a missing key and yields an empty store. The key is remembered afterwards so
    /// Save writes back to it.
    /// </summary>
    public static SAMDataStore LoadFromPlayerPrefs(string keyName)
    {
        SAMDataStore dataStore = null;
        string xmlString = PlayerPrefs.GetString(keyName, "none");

        if (xmlString == "none")
        {
            dataStore = new SAMDataStore();
        }
        else
        {
            dataStore = SAMDataStore.CreateFromString(xmlString);
        }

        dataStore.usingPlayerPrefs = true;
        dataStore.playerPrefsName = keyName;

        return dataStore;
    }

    /// <summary>
    /// A missing file gives an empty store; a file that cannot be read or parsed is logged and also
    /// replaced by an empty store, so the next Save overwrites it. Every branch calls SetFileName,
    /// as the name is not in the XML.
    /// </summary>
    public static SAMDataStore Load(string fileName)
    {
        string filePath = Path.Combine(Application.persistentDataPath, fileName);

        SAMDataStore dataStore = null;

        if (File.Exists(filePath) == false)
        {
            dataStore = new SAMDataStore();
            dataStore.SetFileName(fileName);
        }
        else
        {
            try
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    string xmlString = reader.ReadToEnd();
                    dataStore = SAMDataStore.CreateFromString(xmlString);
                    dataStore.SetFileName(fileName);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);

                dataStore = new SAMDataStore();
                dataStore.SetFileName(fileName);
            }
        }

        return dataStore;
    }

    #region Member Variables

    private List<SAMDataCollection> dataCollections;
    private string fileName;
    private bool usingPlayerPrefs;
    private string playerPrefsName = string.Empty;

    #endregion
}
