/*
 * XML-serialized root of the savegame: per-level LevelData keyed by level name, plus total play
 * time. Each public method creates the level's entry on first use and updates it through
 * LevelData. Most then call Save, which copies the total time from StatisticsManager and writes
 * the file through SerializationUtils.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using UnityEngine;

[XmlRoot("SaveData")]
public class SaveData
{
    /// <summary>
    /// Being static and XmlIgnore keeps the file name out of the serialized data.
    /// </summary>
    [XmlIgnore] public static readonly string SAVE_FILE = "savegame";

    public XmlDictionary<string, LevelData> levelInfos;
    public float totalTime;

    public SaveData()
    {
        levelInfos = new XmlDictionary<string, LevelData>();
        totalTime = 0;
    }

    private void Save()
    {
        totalTime = StatisticsManager.Instance._totalTime;
        SerializationUtils.SaveXML<SaveData>(SAVE_FILE, this, "SAVE_KEY_PLACEHOLDER");
    }

    public void Complete(string level, List<int> coins)
    {
        if (!levelInfos.ContainsKey(level))
        {
            levelInfos.Add(level, new LevelData());
        }
        
        levelInfos[level].Complete();
        levelInfos[level].CollectCoins(coins);
        Save();
    }

    public void CompleteTab(string level, string tab, List<int> coins = null)
    {
        if (!levelInfos.ContainsKey(level))
        {
            levelInfos.Add(level, new LevelData());
        }

        levelInfos[level].CollectCoins(coins);
        levelInfos[level].Complete(tab);
        Save();
    }

    public void CollectStars(string level, List<int> stars = null)
    {
        if (!levelInfos.ContainsKey(level))
        {
            levelInfos.Add(level, new LevelData());
        }

        // There is no Save here, so stars reach the file only with the next call that saves.
        levelInfos[level].CollectStars(stars);
    }

    public void CollectStar(string level, int star)
    {
        if (!levelInfos.ContainsKey(level))
        {
            levelInfos.Add(level, new LevelData());
        }

        levelInfos[level].CollectStar(star);
    }

    public void ReadDoc(string level, int doc)
    {
        if (!levelInfos.ContainsKey(level))
        {
            levelInfos.Add(level, new LevelData());
        }

        levelInfos[level].ReadDoc(doc);
        Save();
    }

    public void Reboot()
    {
        // Clears every level and zeroes both this total and StatisticsManager's before writing.
        levelInfos.Clear();
        totalTime = 0;
        StatisticsManager.Instance._totalTime = 0;
        Save();
    }
}
