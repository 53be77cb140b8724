using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The save store behind SaveDataManager: values live in memory and are written as one JSON file
/// under Application.persistentDataPath. Saving has two levels: Save(false) only queues a write,
/// which the periodic Internal_Save flushes if something changed; Save(true) writes at once.
/// </summary>
public static class TorusPrefs
{
    private static JObject mData = new JObject();
    private static bool mChanged;
    private static bool mSaveQueued;

    private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "TorusPrefs.json"); } }

    /// <summary>
    /// Reads the stored file back, replacing whatever is in memory; with no file the store is empty.
    /// </summary>
    public static void Init()
    {
        mData = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        mChanged = false;
        mSaveQueued = false;
    }

    /// <summary>
    /// Writes anything not yet on disk. The values stay in memory, because other quit handlers
    /// (PlayerManager's last HP/MP/SP) may still save after this.
    /// </summary>
    public static void Release()
    {
        if (mChanged)
            Write();
    }

    /// <summary>
    /// The periodic flush: writes a queued save if something changed since the last write.
    /// </summary>
    public static void Internal_Save()
    {
        if (mSaveQueued && mChanged)
            Write();
    }

    public static void Save(bool force = false)
    {
        if (force)
            Write();
        else
            mSaveQueued = true;
    }

    /// <summary>
    /// Clears every slot's keys in memory and removes the file.
    /// </summary>
    public static void DeleteAll()
    {
        mData = new JObject();
        if (File.Exists(FilePath))
            File.Delete(FilePath);
        mChanged = false;
    }

    public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
    public static double GetDouble(string key, double defaultValue) { return Get(key, defaultValue); }
    public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
    public static bool GetBool(string key, bool defaultValue) { return Get(key, defaultValue); }

    public static void SetString(string key, string value) { Set(key, value); }
    public static void SetDouble(string key, double value) { Set(key, value); }
    public static void SetInt(string key, int value) { Set(key, value); }
    public static void SetBool(string key, bool value) { Set(key, value); }

    private static T Get<T>(string key, T defaultValue)
    {
        JToken token;
        return mData.TryGetValue(key, out token) ? token.Value<T>() : defaultValue;
    }

    private static void Set(string key, JToken value)
    {
        mData[key] = value;
        mChanged = true;
    }

    private static void Write()
    {
        File.WriteAllText(FilePath, mData.ToString(Formatting.None));
        mChanged = false;
        mSaveQueued = false;
    }
}
