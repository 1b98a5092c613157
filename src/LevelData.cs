/*
 * Holds one level's saved progress: collected star and coin indices, read document indices, a
 * completion flag and per-tab best statistics, stored inside SaveData. The collect methods merge
 * values through the AddToList pair, which skips values already present, so each list acts as a
 * set and repeated pickups never inflate counts. Complete(tab) first makes StatisticsManager hold
 * an entry for the tab and stamps it with the current time. It then stores the saved entry or the
 * better of the saved and current entries via LevelStatistics.Best.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using UnityEngine;

public class LevelData
{
    /// <summary>
    /// Star indices without duplicates; once six or more are held, the collect methods unlock an
    /// achievement.
    /// </summary>
    public List<int> _stars;
    public List<int> _coins;
    public bool _complete;
    public List<int> _readenDoc;

    /// <summary>
    /// Keyed by tab name; the mere presence of a key is what IsCompleteTab treats as the tab being
    /// complete.
    /// </summary>
    public XmlDictionary<string, StatisticsManager.LevelStatistics> _statistics;

    public LevelData()
    {
        _stars = new List<int>();
        _coins = new List<int>();
        _readenDoc = new List<int>();
        _complete = false;
        _statistics = new XmlDictionary<string, StatisticsManager.LevelStatistics>();
    }

    public void Complete()
    {
        _complete = true;
    }

    public void Complete(string tab)
    {
        StatisticsManager.Instance.AddStatisticsIfEmpty(tab);
        // Unity's time since the current scene loaded, so the recorded time runs from scene load,
        // not from any in-level start.
        StatisticsManager.Instance._levelsStatistics[tab]._time = Time.timeSinceLevelLoad;
        if (_statistics.ContainsKey(tab))
        {
            _statistics[tab] = StatisticsManager.LevelStatistics.Best(_statistics[tab], StatisticsManager.Instance._levelsStatistics[tab]);
        }
        else
        {
            // Best of the statistics with themselves is a copy, so later runs leave the saved best as it is.
            _statistics.Add(tab, StatisticsManager.LevelStatistics.Best(StatisticsManager.Instance._levelsStatistics[tab], StatisticsManager.Instance._levelsStatistics[tab]));
        }
    }

    /// <summary>
    /// A null list adds nothing but still re-checks the six-star threshold.
    /// </summary>
    public void CollectStars(List<int> stars = null)
    {
        AddToList(stars, _stars);

        if (_stars.Count >= 6)
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_00");
        }
    }

    public void CollectStar(int star)
    {
        AddToList(star, _stars);

        if (_stars.Count >= 6)
        {
            SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_00");
        }
    }

    public void CollectCoins(List<int> coins = null)
    {
        AddToList(coins, _coins);
    }

    public bool IsCollectedStar(int index)
    {
        return _stars.Contains(index);
    }

    public bool IsCollectedCoin(int index)
    {
        return _coins.Contains(index);
    }

    public bool IsComplete()
    {
        return _complete;
    }

    public bool IsCompleteTab(string tab)
    {
        return _statistics.ContainsKey(tab);
    }

    public void ReadDoc(int doc)
    {
        // A document is recorded only when its index is already among the collected stars;
        // otherwise the call does nothing.
        if (_stars.Contains(doc))
        {
            AddToList(doc, _readenDoc);
        }
    }

    /// <summary>
    /// A null list is a no-op; each value goes through the single-value overload, so duplicates are
    /// dropped.
    /// </summary>
    private void AddToList(List<int> listToAdd, List<int> receiverList)
    {
        if (listToAdd != null)
        {
            foreach (int value in listToAdd)
            {
                AddToList(value, receiverList);
            }
        }                
    }

    private void AddToList(int valueToAdd, List<int> receiverList)
    {
        if (!receiverList.Contains(valueToAdd))
        {
            receiverList.Add(valueToAdd);
        }
    }
}
