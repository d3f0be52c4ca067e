#pragma warning disable 0414
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Attach to an object with a tk2dTextMesh and set key; the text is looked up in the shared
/// language dictionary and refreshed whenever the language changes.
/// </summary>
public class LocalizedTextLoader : MonoBehaviour {
    public string key;
    public tk2dTextMesh textMesh;
    public static Action OnLanguageChanged;

    public class LanguageItem {
        [XmlElement]
        public string key;
        [XmlElement]
        public string value;
    }

    /// <summary>
    /// Language locale. Get from memory if one exist.
    /// </summary>
    /// <value>The language.</value>
    public static int language {
        get {
            // Stored in PlayerPrefs under "Language"; when nothing is stored yet GetInt returns 0,
            // which selects English.
            return PlayerPrefs.GetInt("Language");
        }
        set {
            PlayerPrefs.SetInt("Language", value);
        }
    }

    private static int currentLanguage;

    /// <summary>
    /// Shared by every loader; stays null until the first LoadText or GetText call, so the file is
    /// read once per language rather than once per text.
    /// </summary>
    static Dictionary<string, string> languageDict = null;
    // Use this for initialization
    void Start() {
        LoadText();
        // Subscribed after the first load, so ChangeLanguage refreshes every live loader in place.
        OnLanguageChanged += LoadText;
    }

    [ContextMenu("Load Text")]
    public void LoadText() {
        //Load the language file if it's not loaded yet.
        if (languageDict == null) {
            LoadLanguage();
        }
        // Set text if there's any TextMesh set.
        if (textMesh != null) {
            // A missing key shows a visible error string instead of throwing, so untranslated keys
            // are easy to spot on screen.
            if (languageDict.ContainsKey(key)) {
                textMesh.text = languageDict[key];
            } else {
                textMesh.text = "Error! Key [" + key + "] not found!";
            }
        }
    }

    /// <summary>
    /// Gives the text from specified key to dictionary.
    /// </summary>
    /// <returns>The text.</returns>
    /// <param name="customKey">Custom key.</param>
    public static string GetText(string customKey) {
        //Load the language file if it's not loaded yet.
        if (languageDict == null) {
            LoadLanguage();
        }
        // Return text block with the specified key
        if (languageDict.ContainsKey(customKey)) {
            return languageDict[customKey];
        } else {
            return "Error! Key [" + customKey + "] not found!";
        }
    }

    /// <summary>
    /// Loads the language from XML.
    /// </summary>
    private static void LoadLanguage() {
        string langFilePath = "Data/Languages/";
        // Only indices 0 to 3 add a file name; any other value leaves the path at the bare folder.
        switch (language) {
            case 0:
                langFilePath += "English";
                break;
            case 1:
                langFilePath += "Finnish";
                break;
            case 2:
                langFilePath += "German";
                break;
            case 3:
                langFilePath += "Spanish";
                break;
        }

        languageDict = ReadLanguageXml(langFilePath);
    }

    public static Dictionary<string, string> ReadLanguageXml(string path) {
        // The root element must be named LanguageItems and hold LanguageItem entries with key and
        // value elements.
        XmlSerializer serializer = new XmlSerializer(typeof(LanguageItem[]), new XmlRootAttribute { ElementName = "LanguageItems" });
        // The path is relative to a Resources folder and takes no extension; if nothing loads
        // there, Load returns null and reading its text throws.
        using (TextReader reader = new StringReader(Resources.Load<TextAsset>(path).text)) {
            // ToDictionary throws on a duplicate key, so each key may appear only once per
            // language file.
            return (serializer.Deserialize(reader) as LanguageItem[]).ToDictionary(i => i.key, i => i.value);
        }
    }

    [ContextMenu("Create Xml file")]
    void WriteDefaultXml() {
        Dictionary<string, string> langItems = new Dictionary<string, string>
        {
            { "START","Start You Fool!" },
            { "SUN", "Praise The Sun!" }
        };
        XmlSerializer serializer = new XmlSerializer(typeof(LanguageItem[]), new XmlRootAttribute { ElementName = "LanguageItems" });
        XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
        // Writes into the project's Resources folder, so this only makes sense in the editor.
        using (XmlWriter writer = XmlWriter.Create(Application.dataPath + "/Resources/Data/Languages/Default.xml", settings)) {
            serializer.Serialize(writer, langItems.Select(kv => new LanguageItem { key = kv.Key, value = kv.Value }).ToArray());
        }
    }

    /// <summary>
    /// Changes the current language and notifies listeners.
    /// </summary>
    /// <param name="langIndex">Language index</param>
    public static void ChangeLanguage(int langIndex) {
        language = langIndex;
        // The dictionary is reloaded before listeners are notified, so their LoadText calls read
        // the new language.
        LoadLanguage();

        if (OnLanguageChanged != null) {
            OnLanguageChanged();
        }
    }

    public void ChangeToEnglish() {
        ChangeLanguage(0);
    }

    public void ChangeToFinnish() {
        ChangeLanguage(1);
    }

    [ContextMenu("Get Text SUN")]
    public void CustomTextTest() {
        Debug.Log(GetText("SUN"));
    }
}
