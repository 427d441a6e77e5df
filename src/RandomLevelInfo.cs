/*
 * Builds an empty square level of a given size for random play. It keeps the level's best time and
 * play count in PlayerPrefs under keys derived from the level ID. Both setters write to
 * PlayerPrefs right away.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomLevelInfo
{
    public RefLevel data;
    public int index;

    int m_bestTime;
    int m_playCount;

    UnityEngine.UI.Text txtTitle;
    UnityEngine.UI.Text txtBestTime;
    UnityEngine.UI.Text txtPlayCount;

    string bestTimeKey;
    string playCountKey;


    public RandomLevelInfo(int size, int _index)
    {
        index = _index;
        data = new RefLevel();
        // For size 10 the ID is random10, so the keys become random10besttime and
        // random10playcount, and the name becomes 10x10 Random.
        data.ID = "random" + size;
        data.Name = string.Format("{0}x{1} Random", size, size);
        data.AuthorName = "no one";
        data.LevelType = LevelType.Random;
        data.Size = new IntXY(size, size);
        data.ColorList = new List<IntXYZ>();
        data.PuzzleList = new List<PuzzleXY>();
        data.DrawList = new List<IntXYZ>();

        bestTimeKey = data.ID + "besttime";
        playCountKey = data.ID + "playcount";
        // A missing key reads as 0, which BestTime treats as no time recorded yet.
        m_bestTime = PlayerPrefs.GetInt(bestTimeKey, 0);
        m_playCount = PlayerPrefs.GetInt(playCountKey, 0);
    }

    public int BestTime
    {
        get 
        {
            return m_bestTime;
        }
        set 
        {
            // Zero means no record, so the first value is stored whatever it is. After that only a
            // smaller time replaces it: 90 then 120 keeps 90, and a later 80 replaces it.
            if (m_bestTime == 0)
            {
                m_bestTime = value;
                PlayerPrefs.SetInt(bestTimeKey, m_bestTime);
            }
            else if (m_bestTime > value)
            {
                m_bestTime = value;
                PlayerPrefs.SetInt(bestTimeKey, m_bestTime);
            }
        }
    }

    public int PlayCount
    {
        get 
        {
            return m_playCount;
        }
        // The play count is stored as given, with no check, and saved at once.
        set 
        {
            m_playCount = value;
            PlayerPrefs.SetInt(playCountKey, m_playCount);
        }
    }
}
