/*
 * Lazily created singleton that owns the loaded SaveData, turns game events into save updates and
 * unlocks achievements from running totals. Start loads the file, subscribes to collection, tab,
 * chapter and page events, persists across scene loads and then raises OnSaveDataReady. Until
 * Start runs, data is null and saveDataReady is false. Coins caught during play wait in
 * StaticCollecter until a tab or chapter completes; they are then merged into the save and the
 * collector is cleared. The query methods treat a missing save or level entry as not collected or
 * not complete.
 */
using UnityEngine;
using System;

public class Savegame : MonoBehaviour
{
    private static Savegame instance = null;
    public delegate void OnSaveDataReadyHandler();
    private SaveData saveData;
    private bool _saveDataReady;

    /// <summary>
    /// Raised once from Start; listeners added later should read saveDataReady instead.
    /// </summary>
    public static event OnSaveDataReadyHandler OnSaveDataReady;

    public SaveData data
    {
        get
        {
            return saveData;
        }
    }

    public bool saveDataReady
    {
        get
        {
            return _saveDataReady;
        }
    }

    public static Savegame Instance
    {
        get
        {
            if (instance == null)
            {
                // An existing Savegame in the scene is reused before a new GameObject is created.
                instance = FindObjectOfType(typeof(Savegame)) as Savegame;
                if (instance == null)
                {
                    GameObject go = new GameObject("Savegame");
                    instance = go.AddComponent<Savegame>();
                }
            }
            return instance;
        }
    }

    public float PercentChapterComplete()
    {
        float retour = 0.0f;
        // Each complete entry adds an equal share, with a divisor one below the chapter count:
        // with 11 chapters, each adds 0.1.
        float part = 1.0f / (LevelsManager.Instance._chaptersList.Count - 1);

        if (saveData != null)
        {
            foreach (var info in saveData.levelInfos)
            {
                if (info.Value._complete)
                {
                    retour += part;
                }
            }
        }
        return retour;
    }

    public bool IsCollectedStar(string chapter, int index)
    {
        return saveData != null && saveData.levelInfos.ContainsKey(chapter) && saveData.levelInfos[chapter].IsCollectedStar(index);
    }

    public bool IsAllStarsCollected(string chapter)
    {
        var retour = true;

        // Stars are indexed 1 to 6.
        for (int i = 1; i <= 6; i++)
        {
            retour &= IsCollectedStar(chapter, i);
        }

        return retour;
    }

    public bool IsAllCoinsCollected(LevelsManager.ChapterInfo chapter)
    {
        var retour = true;

        if (!string.IsNullOrEmpty(chapter._collectibleText))
        {
            // Checks coin indices from 1 up to the text length minus one: a text of length 5
            // checks coins 1 to 4. A null or empty text counts as all collected.
            for (int i = 1; i < chapter._collectibleText.Length; i++)
            {
                retour &= IsCollectedCoin(chapter._name, i);
            }
        }

        return retour;
    }

    public bool IsCollectedCoin(string chapter, int index)
    {
        return saveData != null && saveData.levelInfos.ContainsKey(chapter) && saveData.levelInfos[chapter].IsCollectedCoin(index);
    }

    public bool IsComplete(string chapter)
    {
        return saveData != null && saveData.levelInfos.ContainsKey(chapter) && saveData.levelInfos[chapter].IsComplete();
    }

    public bool IsCompleteLevel(LevelsManager.ChapterInfo chapter, int level)
    {
        var tab = chapter._levelsList[level]._name;

        // A level counts as done when its whole chapter is complete or its tab has saved
        // statistics.
        return saveData != null 
            && saveData.levelInfos.ContainsKey(chapter._name) 
            && (saveData.levelInfos[chapter._name].IsComplete() || saveData.levelInfos[chapter._name].IsCompleteTab(tab));
    }

    public string LastLevelComplete()
    {
        if (saveData != null)
        {
            // Walks from the last chapter backward, so the latest completed one in list order is
            // returned; the result is an empty string when none is complete.
            for(int i = LevelsManager.Instance._chaptersList.Count - 1; i >=0; i--)
            {
                if (IsComplete(LevelsManager.Instance._chaptersList[i]._name))
                {
                    return LevelsManager.Instance._chaptersList[i]._name;
                }
            }
        }
        return string.Empty;
    }
    
    void Awake()
    {
        
    }

    void Start()
    {
        LoadData();

        Collecter.OnCollect += new Collecter.CollectHandler(OnCollect);
        Collectible.Catch += OnLetterCollect;
        LevelsManager.Instance.LevelComplete += OnTabComplete;
        LevelsManager.OnChapterComplete += new LevelsManager.OnChapterCompleteHandler(OnLevelComplete);
        Book.OnPageChange += new Book.OnPageChangeHandler(OnPageRead);
        // Keeps this one save owner alive across scene changes.
        DontDestroyOnLoad(gameObject);

        _saveDataReady = true;
        if (OnSaveDataReady != null)
        {
            OnSaveDataReady();
        }
    }

    void OnDestroy()
    {
        Collecter.OnCollect -= OnCollect;
        Collectible.Catch -= OnLetterCollect;
        LevelsManager.Instance.LevelComplete -= OnTabComplete;
        LevelsManager.OnChapterComplete -= new LevelsManager.OnChapterCompleteHandler(OnLevelComplete);
        Book.OnPageChange -= new Book.OnPageChangeHandler(OnPageRead);
    }

    void LoadData()
    {
        try
        {
            saveData = SerializationUtils.LoadXML<SaveData>(SaveData.SAVE_FILE, "SAVE_KEY_PLACEHOLDER");
        }
        catch (Exception e)
        {
            // A load error is logged and replaced by an empty save, so play continues with no
            // progress.
            Debug.Log("Savegame:" + e.ToString());
            if (saveData == null)
            {
                saveData = new SaveData();
            }
        }
    }

    void OnLevelComplete(string name)
    {
        CompleteChapter(name);
        CheckAchievements();
    }

    public void CompleteChapter(string name) 
    {
        // Caught coins are merged, then the collector is emptied so they are not carried into the
        // next level.
        saveData.Complete(name, StaticCollecter.caughtObjects);
        StaticCollecter.Clear();
    }

    void OnTabComplete(string level, string tab)
    {
        CompleteTab(level, tab);
    }

    void CompleteTab(string level, string tab)
    {
        saveData.CompleteTab(level, tab, StaticCollecter.caughtObjects);
        StaticCollecter.Clear();
    }

    void OnCollect(int collected)
    {
        if (LevelsManager.Instance.CurrentChapter != null)
        {
            CollectStar(LevelsManager.Instance.CurrentChapter._name, collected);
            
            // Every collected star re-checks the overall star total.
            if (IsAllAsterisksCollected())
            {
                SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_03");
            }            
        }
    }

    void OnPageRead(int page, int last)
    {
        if (Book.openedBook != null && Book.openedBook._chapter != null)
        {
            BookSetting bookSetting = Book.openedBook._chapter;
            // Pages before 1 and the three named chapters are never recorded.
            if (page >= 1 && bookSetting.chapter != "VALLEY" && bookSetting.chapter != "10_COMICSANS" && bookSetting.chapter != "11_COMICSANS")
            {
                saveData.ReadDoc(bookSetting.chapter, page);
            }

            if (IsAllDocRead())
            {
                SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_09");
            }
        }
    }

    void OnLetterCollect(int i)
    {
        CheckCollectibleAchievement();
    }

    bool IsAllDocRead()
    {
        int nbDocs = 0;
        foreach(var chapter in saveData.levelInfos)
        {
            // Total of read documents across every level, compared with a fixed threshold.
            nbDocs += chapter.Value._readenDoc.Count;
        }
        return nbDocs >= 54;
    }

    bool IsAllAsterisksCollected()
    {
        return AsterisksCollectedCount() >= 55;
    }

    bool OneChapterAsteriskCompleted()
    {
        foreach (var chapter in saveData.levelInfos)
        {
            // True when any single entry holds exactly six stars.
            if (chapter.Value._stars.Count == 6)
            {
                return true;
            }
        }
        return false;
    }

    public int AsterisksCollectedCount()
    {
        int count = 0;
        foreach (var chapter in saveData.levelInfos)
        {
            count += chapter.Value._stars.Count;
        }
        return count;
    }

    void CheckCollectibleAchievement()
    {
        // No counting happens while no chapter is current.
        if (LevelsManager.Instance.CurrentChapter != null)
        {
            int nbCollectibles = 0;
            int nbBonusCollectibles = 0;
            foreach (var chapter in saveData.levelInfos)
            {
                foreach (int collectibleId in chapter.Value._coins)
                {
                    // Id 27 is tallied separately as bonus; every other id counts toward the main
                    // total.
                    if (collectibleId != 27)
                    {
                        nbCollectibles++;
                    }
                    else
                    {
                        nbBonusCollectibles++;
                    }
                }
            }

            // Starts from an empty LevelData so that, when the chapter has no entry yet, every
            // caught object counts.
            var levelData = new LevelData();
            var levelName = LevelsManager.Instance.CurrentChapter._name;
            if (saveData.levelInfos.ContainsKey(levelName))
            {
                levelData = saveData.levelInfos[levelName];
            }

            // Adds coins caught but not yet merged, skipping those already saved for this chapter
            // so each is counted once.
            foreach (int collectedId in StaticCollecter.caughtObjects)
            {
                if (!levelData._coins.Contains(collectedId))
                {
                    if (collectedId != 27)
                    {
                        nbCollectibles++;
                    }
                    else
                    {
                        nbBonusCollectibles++;
                    }
                }
            }

            if (nbCollectibles >= 234)
            {
                SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_02");
            }

            if (nbBonusCollectibles >= 9)
            {
                SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_04");
            }

            if (nbBonusCollectibles > 0)
            {
                SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_01");
            }
        }
    }

    void CollectStar(string name, int collected)
    {
        saveData.CollectStar(name, collected);
    }

    public void Reboot()
    {
        saveData.Reboot();
    }

    public void CheckAchievements()
    {
        // Runs after a chapter completes, re-checking every threshold against the freshly saved
        // data.
        CheckCollectibleAchievement();
        
        if (OneChapterAsteriskCompleted())
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_00");
        }

        if (IsAllDocRead())
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_09");
        }

        if (IsAllAsterisksCollected())
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_03");
        }

        if (IsComplete("10_COMICSANS"))
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_05");
        }

        if (IsComplete("11_COMICSANS"))
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_11");
        }
    }
}
