// Stand-in for NGUI's Localization and UILocalize: "key = value" text read from Resources/<language>.txt; changing the language re-localizes every UILocalize.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    static Localization mInstance;

    public string startingLanguage = "English";
    readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();
    string mLanguage;

    // The one in the scene, or a new one kept across scene loads.
    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (Localization)FindObjectOfType(typeof(Localization));
                if (mInstance == null)
                {
                    GameObject go = new GameObject("Localization");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    public string currentLanguage
    {
        get { if (mLanguage == null) Load(startingLanguage); return mLanguage; }
        set
        {
            if (mLanguage == value) return;
            Load(value);
            foreach (UILocalize loc in (UILocalize[])FindObjectsOfType(typeof(UILocalize)))
                loc.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Load(string language)
    {
        mLanguage = language ?? "";
        mDictionary.Clear();
        TextAsset asset = Resources.Load(mLanguage, typeof(TextAsset)) as TextAsset;
        if (asset == null) return;
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (eq <= 0 || line.StartsWith("//")) continue;
            mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
    }

    // The text for the key in the current language, or the key itself when there is none.
    public string Get(string key)
    {
        if (mLanguage == null) Load(startingLanguage);
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }
}

public class UILocalize : MonoBehaviour
{
    public string key;
    bool mStarted;

    void OnLocalize(Localization loc) { Localize(); }
    void OnEnable() { if (mStarted) Localize(); }
    void Start() { mStarted = true; Localize(); }

    // Puts the key's text on the label (with no key, the label's own text is the key).
    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        label.text = Localization.instance.Get(key);
    }
}
