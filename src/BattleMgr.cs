/*
 * Runs a level session. It sets the current level, regenerates random levels, and pairs the
 * level's puzzle endpoints into hidden hints that are revealed one at a time. StartBattle,
 * NextBattle and RestartBattle each rebuild the hint state with StatInfo, open the battle window
 * and reveal the first hint. TryOpen marks linked endpoints as opened and reveals more hints.
 * unknowList and dicOpenRecord are shared state that StatInfo resets for every level.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class BattleMgr : Singleton<BattleMgr>
{
    public FileInfo[] arrFileInfo;

    //当前关卡  
    public RefLevel curLevel;

    public List<RandomLevelInfo> randomLevelList = new List<RandomLevelInfo>();

    public List<RefLevel> modLevelList = new List<RefLevel>();

    private CreatRandomProxy creatRandomProxy = new CreatRandomProxy();

    public List<UnknowKey> unknowList = new List<UnknowKey>(); 
    public Dictionary<string, bool> dicOpenRecord = new Dictionary<string, bool>();

    /// <summary>
    /// Builds five random-level entries of sizes 5 to 25 with indices 0 to 4. The generator maps a
    /// level's Size.x back onto this same range of five.
    /// </summary>
    public void Init()
    {
        int[] arr = new int[] { 5, 10, 15, 20, 25 };
        randomLevelList.Clear();
        for (int i=0;i<arr.Length;i++)
        {
            int size = arr[i];
            var info = new RandomLevelInfo(size, i);
            randomLevelList.Add(info);
        }
    }

    public void Clear()
    { 
    }

    /// <summary>
    /// 读取编辑器保存的关卡（Mod）
    /// </summary>
    public void LoadModLevel()
    {
        modLevelList.Clear();
        DirectoryInfo folder = new DirectoryInfo(Singleton<LocalAssetMgr>.Instance.EditorFilePath);
        arrFileInfo = folder.Exists ? folder.GetFiles("*.txt") : new FileInfo[0];
        for (int i = 0; i < arrFileInfo.Length; i++)
        {
            Singleton<LocalAssetMgr>.Instance.LoadFile(folder.FullName, Path.GetFileNameWithoutExtension(arrFileInfo[i].Name), OnLoadModLevel);
        }
    }

    private void OnLoadModLevel(string str)
    {
        modLevelList.Add(Singleton<ToolMgr>.Instance.GetModLevel(str));
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public void StartBattle(RefLevel _curLevel)
    {
        curLevel = _curLevel;
        if (curLevel.LevelType == LevelType.Random)
        {
            CreatRandomLevel();
        }
        StatInfo();
        Singleton<WindowMgr>.Instance.OpenWindow<BattleWindow>();
        SearchOneToOpen();
    }

    /// <summary>
    /// Treats consecutive non-1 entries of PuzzleList as the two endpoints of one pair; the
    /// generator appends a path's two ends back to back. Entries with num 1 have no partner and are
    /// skipped, and an odd leftover entry is dropped by the integer division. Dictionary.Add throws
    /// if two endpoints share the same "x_y" key.
    /// </summary>
    private void StatInfo()
    {
        unknowList.Clear();
        dicOpenRecord.Clear();

        List<PuzzleXY> list = new List<PuzzleXY>();

        for (int i=0;i<curLevel.PuzzleList.Count;i++)
        {
            if (curLevel.PuzzleList[i].num == 1)
            { 
                continue;
            }
            list.Add(curLevel.PuzzleList[i]);
        }

        int count = list.Count /2;

        for (int i = 0; i < count; i++)
        {
            int x1 = list[i * 2].x;
            int y1 = list[i * 2].y;

            int x2 = list[i * 2 + 1].x;
            int y2 = list[i * 2 + 1].y;
            UnknowKey key = new UnknowKey(x1, y1, x2, y2, list[i * 2].num);
            unknowList.Add(key);
            dicOpenRecord.Add(string.Format("{0}_{1}", x1, y1), false);
            dicOpenRecord.Add(string.Format("{0}_{1}", x2, y2), false);
        }
    }

    /// <summary>
    /// Counts how many of the two endpoints become opened for the first time. One or more means the
    /// nearest hidden pair to (x2,y2) is revealed and LinkSuccess is sent. Two means both ends are
    /// new, so the pair with the smallest num is revealed as well. Unknown coordinates are only
    /// logged.
    /// </summary>
    public void TryOpen(int x1, int y1, int x2, int y2)
    {
        string gridKey1 = string.Format("{0}_{1}", x1, y1);
        string gridKey2 = string.Format("{0}_{1}", x2, y2);

        int num = 0;
        if (dicOpenRecord.ContainsKey(gridKey1))
        {
            if (dicOpenRecord[gridKey1] == false)
            {
                dicOpenRecord[gridKey1] = true;
                num++;
            }
        }
        else
        {
            Debug.LogError("error :" + gridKey1);
        }

        if (dicOpenRecord.ContainsKey(gridKey2))
        {
            if (dicOpenRecord[gridKey2] == false)
            {
                dicOpenRecord[gridKey2] = true;
                num++;
            }
        }
        else
        {
            Debug.LogError("error :" + gridKey2);
        }

        if (num >= 1)
        {
            SearchNearestToOpen(x2, y2);
            Send.SendMsg(SendType.LinkSuccess);
        }
        if (num >= 2)
        {
            SearchOneToOpen();
        }
    }

    /// <summary>
    /// Removes and announces the pair with the smallest num. On a tie, the earliest pair in the
    /// list wins because the comparison is strict. An empty list does nothing.
    /// </summary>
    public void SearchOneToOpen()
    {
        if (unknowList.Count == 0)
        {
            return;
        }
        UnknowKey temp = null;
        for(int i=0;i<unknowList.Count;i++)
        {
            if (temp == null)
            {
                temp = unknowList[i];
                continue;
            }
            if (temp.num > unknowList[i].num)
            {
                temp = unknowList[i];
            }
        }

        unknowList.Remove(temp);

        Send.SendMsg(SendType.OpenGrid, temp);
    }

    public void SearchNearestToOpen(int x, int y)
    {
        if (unknowList.Count == 0)
        {
            return;
        }

        UnknowKey temp = null;
        int tempmin = 0;

        for (int i = 0; i < unknowList.Count; i++)
        {
            // Manhattan distance to whichever endpoint is closer. For example, the pair
            // (1,1)-(4,4) seen from (3,3) scores min(4, 2) = 2. The strict comparison keeps the
            // first pair on a tie.
            int min = Mathf.Min(Mathf.Abs(unknowList[i].x1 - x) + Mathf.Abs(unknowList[i].y1 - y), Mathf.Abs(unknowList[i].x2 - x) + Mathf.Abs(unknowList[i].y2 - y));

            if (temp == null)
            {
                temp = unknowList[i];
                tempmin = min;
                continue;
            }
            if (tempmin > min)
            {
                temp = unknowList[i];
                tempmin = min;
            }
        }

        unknowList.Remove(temp);

        Send.SendMsg(SendType.OpenGrid, temp);
    }

    /// <summary>
    /// 继续挑战
    /// </summary>
    public void NextBattle()
    {
        // Kept so that SelectLevelWindow can return to the page of the level just played when
        // there is no next level.
        RefLevel oldLevel = curLevel;

        switch (curLevel.LevelType)
        {
            case LevelType.Normal:
            case LevelType.Mod:
            case LevelType.Challenge:
                curLevel = BaseWindowWrapper<SelectLevelWindow>.Instance.GetNextLevel(curLevel);
                break;
            case LevelType.Jigsaw:
                curLevel = null;
                break;
            case LevelType.Random:
                // A random level regenerates its data into the same curLevel object, so the
                // non-null branch below runs.
                CreatRandomLevel();
                break;
        }

        if (curLevel == null)
        {
            Singleton<WindowMgr>.Instance.CloseWindow<BattleWindow>();
            BaseWindowWrapper<SelectLevelWindow>.Instance.OpenLastPage(oldLevel);
        }
        else
        {
            StatInfo();
            BaseWindowWrapper<BattleWindow>.Instance.OpenWindow();
            SearchOneToOpen();
        }
    }

    /// <summary>
    /// 重新挑战
    /// </summary>
    public void RestartBattle()
    {
        // Normal, Jigsaw and Mod levels keep curLevel unchanged and are replayed. A random level
        // is regenerated instead.
        RefLevel oldLevel = curLevel;

        switch (curLevel.LevelType)
        {
            case LevelType.Normal:
            case LevelType.Jigsaw:
            case LevelType.Mod:
                break;
            case LevelType.Random:
                CreatRandomLevel();
                break;
        }

        if (curLevel == null)
        {
            Singleton<WindowMgr>.Instance.CloseWindow<BattleWindow>();
            BaseWindowWrapper<SelectLevelWindow>.Instance.OpenLastPage(oldLevel);
        }
        else
        {
            StatInfo();
            BaseWindowWrapper<BattleWindow>.Instance.OpenWindow();
            SearchOneToOpen();
        }
    }

    /// <summary>
    /// Only random levels are regenerated. The guards log the problem and leave the level
    /// untouched.
    /// </summary>
    private void CreatRandomLevel()
    {
        if (curLevel == null)
        { Debug.LogError("curlevel is null"); return; }

        if (curLevel.LevelType != LevelType.Random)
        { Debug.LogError("curLevelType is not LevelType.Random"); return; }

        creatRandomProxy.CreatLevel(curLevel);
    }
}

/// <summary>
/// Holds a hidden pair's two endpoint coordinates and the num taken from its first endpoint. That
/// num orders the pairs in SearchOneToOpen.
/// </summary>
public class UnknowKey
{
    public int x1;
    public int y1;
    public int x2;
    public int y2;
    public int num;
    public UnknowKey(int _x1, int _y1, int _x2, int _y2, int _num)
    {
        x1 = _x1;
        y1 = _y1;
        x2 = _x2;
        y2 = _y2;
        num = _num;
    }
}
