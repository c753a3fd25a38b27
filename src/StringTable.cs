/*
 * Loads id|text pairs from a text resource into a dictionary for the static GetString and can
 * write the items back in the same format. Awake loads the file named after CurLanguage and builds
 * the dictionary, skipping empty ids and keeping the first of any duplicate. GetString works only
 * after a StringTable has woken. A literal <br> in the file stands for a newline in the text,
 * converted both ways.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class StringItem {
    public string Id;
    public string Text;

    public StringItem(string id, string text) {
        Id = id;
        Text = text;
    }
}

public class StringTable : MonoBehaviour {
    public enum ELanguage { 
        English = 0, 
        Chinese_Simple = 1,
    }

    protected static StringTable m_instance;
    protected Font mSimpleChineseFont;

    public string FileName = "english";
    public StringItem[] StringItems;

    public static StringTable Instance;

    protected Dictionary<string, StringItem> m_stringMap = new Dictionary<string, StringItem>();

    public Font SimpleChinese { get {
            if (mSimpleChineseFont == null) {
                mSimpleChineseFont = (Font)Resources.Load("SimpleChinese", typeof(Font));
            }

            return mSimpleChineseFont;
        } }

    public static bool IsChinese { get { return Application.systemLanguage == SystemLanguage.Chinese; } }

    /// <summary>
    /// Fixed to English, so Awake loads the resource named English and ApplyCustomToLabel leaves
    /// labels unchanged.
    /// </summary>
    public static ELanguage CurLanguage { get { return ELanguage.English; } }

	// Use this for initialization
	void Awake () {
        // Kept across scene loads so labels in later scenes can still look up strings.
        DontDestroyOnLoad(this);
        Instance = this;
        FileName = CurLanguage.ToString();
        m_instance = this;
        LoadFromFile(FileName);

        m_stringMap.Clear();
        foreach (StringItem item in StringItems) {
            if (string.IsNullOrEmpty(item.Id)) {
                continue;
            }

            if (!m_stringMap.ContainsKey(item.Id)) {
                m_stringMap[item.Id] = item;
            } else {
                Debug.LogWarning("error to init string table, might have duplicated string id? " + item.Id);
            }
        }
	}

    public void ApplyCustomToLabel(UILabel label) {
        if (CurLanguage == ELanguage.English) {
            return;
        }

        label.trueTypeFont = SimpleChinese;
    }

    public static string GetString(string key) {
        if (m_instance == null) {
            Debug.LogError("StringTable has not been initialized!");
            return null;
        }

        // An unknown key gives an empty string; null comes back only when no table has woken yet.
        if (!m_instance.m_stringMap.ContainsKey(key)) {
            Debug.LogWarning("can't find string in stringtable:" + key);
            return string.Empty;
        }

        return m_instance.m_stringMap[key].Text;
    }

    public void SaveToFile(string path) {
        StringBuilder sb = new StringBuilder();
        foreach (StringItem item in StringItems) {
            if (string.IsNullOrEmpty(item.Id)) {
                continue;
            }

            sb.Append(item.Id);
            sb.Append('|');
            // Newlines are written as <br> so each item stays on one line of the file.
            sb.Append(item.Text.Replace("\n", "<br>"));
            sb.Append('\n');
        }

        string content = sb.ToString();
        Debug.Log("save string table to file:" + path);
        // The text is saved in the GB2312 encoding.
        GameTools.Save(path, Encoding.GetEncoding("gb2312").GetBytes(content));
    }

    public void LoadFromFile(string name) {
        FileName = name;
        // Resources.Load returns null for a missing resource, so the as cast gives null and
        // reading text then throws.
        TextAsset textFile = Resources.Load(name) as TextAsset;
        string[] lines = textFile.text.Split('\n');
        if (lines == null || lines.Length == 0) {
            Debug.LogError("invalid string table file!");
            return;
        }

        Debug.Log("load string table from file:" + name);
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        for (int i = 0; i < lines.Length; ++i) {
            string line = lines[i];
            // Blank lines and any line containing *** are skipped.
            if (string.IsNullOrEmpty(line) || line.Contains("***")) {
                continue;
            }

            string[] idStr = line.Split('|');
            // A line with no | or more than one stops the whole load and leaves StringItems as it
            // was.
            if (idStr.Length != 2) {
                Debug.LogError("invalid string table file!");
                return;
            }

            // Splitting on \n alone leaves any \r at the end of the text, so it is trimmed here.
            idStr[1] = idStr[1].Trim('\r');
            idStr[1] = idStr[1].Replace("<br>", "\n");
            StringItem item = new StringItem(idStr[0], idStr[1]);
            list.Add(item);
        }

        StringItems = (StringItem[])list.ToArray(typeof(StringItem));
    }
}
