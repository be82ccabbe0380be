/*
 * Persists debug settings objects in PlayerPrefs as XML. Each class is stored under its own key.
 * Save serializes the instance to an XML string and Load parses it back into a new instance.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class DebugParam : MonoBehaviour
{
    // 保存のキー名
    const string KEY_DEBUG_PARAM = "DEBUG_PARAM";

    /// <summary>
    /// パラメータ保存
    /// </summary>
    public static void Save<T>(T cInstance) where T : class
    {
        if (cInstance == null)
        {
            return;
        }

        // 型取得
        var type = typeof(T);
        var serializer = new XmlSerializer(type);
        var sw = new StringWriter();
        serializer.Serialize(sw, cInstance);
        string strData = sw.ToString();

        // The key is the prefix followed by the type's full name, so each type has one slot and
        // saving again overwrites it.
        PlayerPrefs.SetString(KEY_DEBUG_PARAM + type.ToString(), strData);
    }

    /// <summary>
    /// パラーメータ読込
    /// </summary>
    public static bool Load<T>(ref T cInstance) where T : class
    {
        // 型取得
        var type = typeof(T);
        string strData = PlayerPrefs.GetString(KEY_DEBUG_PARAM + type.ToString());

        // When nothing was saved, Load returns false and leaves cInstance as it was.
        if (string.IsNullOrEmpty(strData))
        {
            return false;
        }

        var serializer = new XmlSerializer(typeof(T));
        var sr = new StringReader(strData);
        var settings = new XmlReaderSettings();
        // DTD processing is prohibited and no resolver is set, so the stored XML cannot pull in
        // external entities.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        var reader = XmlReader.Create(sr, settings);

        // The result is a new object assigned through ref; the caller's previous instance is
        // replaced, not filled in.
        cInstance = (T)serializer.Deserialize(reader);

        return true;
    }

    public static void DeleteSaveData()
    {
        // This checks only the bare prefix key, not the per-type keys that Save writes.
        if (PlayerPrefs.HasKey(KEY_DEBUG_PARAM))
        {
            PlayerPrefs.DeleteKey(KEY_DEBUG_PARAM);
        }
    }
}
