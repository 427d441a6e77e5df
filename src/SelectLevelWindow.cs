/*
 * Level selection window that shows levels of one LevelType a page at a time. OpenWindow and
 * OpenLastPage store either the type or the level to return to, then ask the window manager to
 * open the window. OnPreOpen then rebuilds the view: ShowCtrl picks the grid panel and page size,
 * StatPageInfo loads the list and chooses the starting page, and RefreshPage fills the pooled
 * cells. Normal, Mod and Challenge share the puzzle grid, while Jigsaw and Random each have their
 * own. The name and author labels follow grid hover messages and go back to ??? 0.3 seconds after
 * the pointer leaves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelectLevelWindow : BaseWindowWrapper<SelectLevelWindow>
{
    /// <summary>
    /// Cells per page for each grid. CreatGrid makes exactly this many cells, and RefreshPage
    /// indexes the proxy lists up to curOnePageNum, so the two must agree.
    /// </summary>
    const int OnePagePuzzleNum = 15;
    const int OnePageJigsawNum = 24;
    const int OnePageRandomNum = 5;

    Text txtName;
    Text txtAuthor;
    Text txtPage;

    Button btnLeft;
    Button btnRight;
    Button btnBack;

    Transform cvsPuzzleTop;
    Transform cvsPuzzle;
    GameObject puzzlePrefab;
    List<LevelGridProxy> puzzleProxyList = new List<LevelGridProxy>();

    Transform cvsJigsawTop;
    Transform cvsJigsaw;
    GameObject jigsawPrefab;
    List<JigsawGridProxy> jigsawProxyList = new List<JigsawGridProxy>();

    Transform cvsRandomTop;
    Transform cvsRandom;
    GameObject randomPrefab;
    List<RandomGridProxy> randomProxyList = new List<RandomGridProxy>();

    Text txtEmptyTip;

    /// <summary>
    /// curPage counts from 1. maxPage is at least 1 because of the formula in StatPageInfo.
    /// curOnePageNum is set by ShowCtrl.
    /// </summary>
    int curPage;
    int maxPage;
    int curOnePageNum;

    LevelType levelState;
    /// <summary>
    /// When set, this is the level whose page opens; when null, StatPageInfo chooses the page from
    /// saved progress.
    /// </summary>
    RefLevel curLevel;

    List<RefLevel> curLevelList = new List<RefLevel>();
    /// <summary>
    /// Random levels are kept apart from curLevelList because their entries are RandomLevelInfo
    /// rather than RefLevel.
    /// </summary>
    List<RandomLevelInfo> randomLevelList = new List<RandomLevelInfo>();

    protected override void InitCtrl()
    {
        txtName = Util.GetChildControl<Text>(gameObject, "txtName");
        txtAuthor = Util.GetChildControl<Text>(gameObject, "txtName/txtAuthor");
        txtPage = Util.GetChildControl<Text>(gameObject, "txtPage");
        txtEmptyTip = Util.GetChildControl<Text>(gameObject, "txtEmptyTip");
        
        btnLeft = Util.GetChildControl<Button>(gameObject, "btnLeft");
        btnRight = Util.GetChildControl<Button>(gameObject, "btnRight");
        btnBack = Util.GetChildControl<Button>(gameObject, "btnBack");

        cvsPuzzleTop = Util.GetChildControl<Transform>(gameObject, "imgPuzzle");
        cvsPuzzle = Util.GetChildControl<Transform>(gameObject, "imgPuzzle/cvsPuzzle");
        // Each prefab is loaded before CreatGrid, which instantiates it.
        puzzlePrefab = Singleton<LocalAssetMgr>.Instance.Load_Prefab("puzzleGrid");

        cvsJigsawTop = Util.GetChildControl<Transform>(gameObject, "imgJigsaw");
        cvsJigsaw = Util.GetChildControl<Transform>(gameObject, "imgJigsaw/cvsJigsaw");
        jigsawPrefab = Singleton<LocalAssetMgr>.Instance.Load_Prefab("jigsawGrid");

        cvsRandomTop = Util.GetChildControl<Transform>(gameObject, "imgRandom");
        cvsRandom = Util.GetChildControl<Transform>(gameObject, "imgRandom/cvsRandom");
        randomPrefab = Singleton<LocalAssetMgr>.Instance.Load_Prefab("randomGrid");

        CreatGrid();
    }

    /// <summary>
    /// 生成格子管理类
    /// </summary>
    void CreatGrid()
    {
        // Each list is cleared before filling, so it ends with exactly the per-page number of
        // proxies.
        puzzleProxyList.Clear();
        for (int i = 0; i < OnePagePuzzleNum; i++)
        {
            GameObject grid = GameObject.Instantiate(puzzlePrefab);
            // Passing false keeps the prefab's local layout under the grid container instead of
            // its world position.
            grid.transform.SetParent(cvsPuzzle, false);
            LevelGridProxy proxy = Util.AddMissingComponent<LevelGridProxy>(grid);
            puzzleProxyList.Add(proxy);
        }

        jigsawProxyList.Clear();
        for (int i = 0; i < OnePageJigsawNum; i++)
        {
            GameObject grid = GameObject.Instantiate(jigsawPrefab);
            grid.transform.SetParent(cvsJigsaw, false);
            JigsawGridProxy proxy = Util.AddMissingComponent<JigsawGridProxy>(grid);
            jigsawProxyList.Add(proxy);
        }

        randomProxyList.Clear();
        for (int i = 0; i < OnePageRandomNum; i++)
        {
            GameObject grid = GameObject.Instantiate(randomPrefab);
            grid.transform.SetParent(cvsRandom, false);
            RandomGridProxy proxy = Util.AddMissingComponent<RandomGridProxy>(grid);
            randomProxyList.Add(proxy);
        }
    }

    /// <summary>
    /// Sets the type and reloads its level list without touching any UI, so GetNextLevel can search
    /// that list.
    /// </summary>
    public void LoadData(LevelType _state)
    {
        levelState = _state;
        GetLevelList();
    }


    public void OpenWindow(LevelType _state)
    {
        levelState = _state;
        // A null curLevel makes StatPageInfo open the page of the first level with no saved
        // progress.
        curLevel = null;
        Singleton<WindowMgr>.Instance.OpenWindow<SelectLevelWindow>();
    }

    /// <summary>
    /// Keeps the previous levelState, so the type from an earlier OpenWindow or LoadData decides
    /// which list curLevel is searched in.
    /// </summary>
    public void OpenLastPage(RefLevel _curLevel)
    {
        curLevel = _curLevel;
        Singleton<WindowMgr>.Instance.OpenWindow<SelectLevelWindow>();
    }

    protected override void OnPreOpen()
    {
        // The view is rebuilt on every opening, so list changes made while the window was closed
        // are picked up.
        RefreshWindow();
    }

    protected override void OnOpen()
    {
    }

    #region 点击事件

    protected override void InitMsg()
    {
        btnLeft.onClick.AddListener(OnLeftClick);
        btnRight.onClick.AddListener(OnRightClick);
        btnBack.onClick.AddListener(OnBackClick);

        // The hover messages from grid cells drive the name and author labels; ClearMsg removes
        // exactly these handlers.
        Send.RegisterMsg(SendType.EnterLevelGird, OnEnterLevelGrid);
        Send.RegisterMsg(SendType.ExitLevelGird, OnExitLevelGrid);
    }

    protected override void ClearMsg()
    {
        btnLeft.onClick.RemoveListener(OnLeftClick);
        btnRight.onClick.RemoveListener(OnRightClick);
        btnBack.onClick.RemoveListener(OnBackClick);

        Send.UnregisterMsg(SendType.EnterLevelGird, OnEnterLevelGrid);
        Send.UnregisterMsg(SendType.ExitLevelGird, OnExitLevelGrid);
    }

    void OnLeftClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");

        // Paging wraps: left on page 1 goes to the last page, and right on the last page goes back
        // to page 1.
        if (curPage == 1)
            curPage = maxPage;
        else
            curPage--;
        RefreshPage();
    }

    void OnRightClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");

        if (curPage == maxPage)
            curPage = 1;
        else
            curPage++;
        RefreshPage();
    }

    void OnBackClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");

        // The blur effect is played, then this window closes and the main window opens.
        CameraFilterPack_Blur_Movie.Instance.Play();

        Singleton<WindowMgr>.Instance.CloseWindow<SelectLevelWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<MainWindow>();
    }

    #endregion


    #region 页面信息

    /// <summary>
    /// 刷新窗口
    /// </summary>
    void RefreshWindow()
    {
        // ShowCtrl must run first because it sets curOnePageNum, which StatPageInfo and
        // RefreshPage use for page arithmetic.
        ShowCtrl();
        ShowUnknowInfo();
        StatPageInfo();
    }

    /// <summary>
    /// 设置格子显示
    /// </summary>
    void ShowCtrl()
    {
        // All panels and the name label are hidden, and then only the panel for the current type
        // is shown.
        cvsPuzzleTop.gameObject.SetActive(false);
        cvsJigsawTop.gameObject.SetActive(false);
        cvsRandomTop.gameObject.SetActive(false);

        txtName.gameObject.SetActive(false);

        switch(levelState)
        {
            case LevelType.Normal:
            case LevelType.Mod:
            case LevelType.Challenge:
                cvsPuzzleTop.gameObject.SetActive(true);
                curOnePageNum = OnePagePuzzleNum;
                break;
            case LevelType.Jigsaw:
                cvsJigsawTop.gameObject.SetActive(true);
                curOnePageNum = OnePageJigsawNum;
                break;
            case LevelType.Random:
                cvsRandomTop.gameObject.SetActive(true);
                curOnePageNum = OnePageRandomNum;
                break;
        }
    }

    /// <summary>
    /// 进入格子显示
    /// </summary>
    void OnEnterLevelGrid(params object[] objs)
    {
        // The message carries the level in objs[0] and its PuzzleState in objs[1].
        RefLevel level = (RefLevel)objs[0];
        PuzzleState state = (PuzzleState)objs[1];

        Util.SetText(txtName, state == PuzzleState.Unknow ? "???" : level.Name);
        // The author name no one, which random levels use, is replaced by its localized text.
        txtAuthor.text = RefLanguage.GetValue("by") + "  " + (level.AuthorName.Equals("no one") ? RefLanguage.GetValue("no one") : level.AuthorName);

        // Cancels a pending DelayShowUnknowInfo, so moving from one cell to the next within 0.3
        // seconds doesn't blank the labels just set.
        StopAllCoroutines();
    }

    /// <summary>
    /// 退出格子显示
    /// </summary>
    void OnExitLevelGrid(params object[] objs)
    {
        // The labels are reset after a delay rather than at once, so the next cell's enter message
        // can cancel the reset.
        StartCoroutine(DelayShowUnknowInfo());
    }

    IEnumerator DelayShowUnknowInfo()
    {
        yield return new WaitForSeconds(0.3f);

        ShowUnknowInfo();
    }

  
    void ShowUnknowInfo()
    {
        Util.SetText(txtName, "???");
        txtAuthor.text = RefLanguage.GetValue("by") + "  ???";
    }

    /// <summary>
    /// 统计页面信息
    /// </summary>
    void StatPageInfo()
    {
        // The list is loaded first, because both the count and the page search below read it.
        GetLevelList();

        int curFullCount = CurListCount();
        curPage = 1;

        switch (levelState)
        {
            case LevelType.Normal:
            case LevelType.Jigsaw:
            case LevelType.Mod:
            case LevelType.Challenge:
                // The default is the last page: 31 levels at 15 per page gives 30 / 15 + 1 = 3.
                curPage = (curLevelList.Count - 1) / curOnePageNum + 1;
                for (int i = 0; i < curLevelList.Count; i++)
                {
                    RefLevel level = curLevelList[i];
                    // With curLevel set, the page holding it opens, so index 16 gives 16 / 15 + 1
                    // = 2. Otherwise the page of the first level whose PlayerPrefs value under its
                    // ID is 0 or absent opens. If nothing matches, the last page stays.
                    if (curLevel != null)
                    {
                        if (level == curLevel)
                        {
                            curPage = i / curOnePageNum + 1;
                            break;
                        }
                    }
                    else
                    {
                        int totalCollect = PlayerPrefs.GetInt(level.ID, 0);
                        if (totalCollect == 0)
                        {
                            curPage = i / curOnePageNum + 1;
                            break;
                        }
                    }
                }
                break;
            case LevelType.Random:
                // Random levels always open on page 1.
                break;
        }

        // With 0 levels, C# integer division gives (-1) / 15 = 0, so maxPage is still 1. With 16
        // levels it is 15 / 15 + 1 = 2.
        maxPage = (curFullCount - 1) / curOnePageNum + 1;
        if (levelState == LevelType.Mod || levelState == LevelType.Normal || levelState == LevelType.Challenge)
        {
            // For these types the name label shows only when there are levels. Jigsaw and Random
            // keep it hidden from ShowCtrl.
            txtName.gameObject.SetActive(curFullCount != 0);
        }

        RefreshPage();
    }

    void GetLevelList()
    {
        switch (levelState)
        {
            case LevelType.Mod:
                // Mod levels are loaded fresh before the manager's list is read.
                Singleton<BattleMgr>.Instance.LoadModLevel();
                curLevelList = Singleton<BattleMgr>.Instance.modLevelList;
                break;
            case LevelType.Normal:
                curLevelList = RefLevel.GetTargetList(LevelType.Normal);
                break;
            case LevelType.Challenge:
                curLevelList = RefLevel.GetTargetList(LevelType.Challenge);
                break;
            case LevelType.Jigsaw:
                curLevelList = RefLevel.GetTargetList(LevelType.Jigsaw);
                break;
            case LevelType.Random:
                // Only randomLevelList is replaced here; curLevelList keeps whatever it held
                // before.
                randomLevelList = Singleton<BattleMgr>.Instance.randomLevelList;
                break;
        }
    }

    /// <summary>
    /// 刷新页面
    /// </summary>
    void RefreshPage()
    {
        CameraFilterPack_Blur_Movie.Instance.Play();

        // The arrows hide on the first and last page, and the page label hides when there is only
        // one page.
        btnLeft.gameObject.SetActive(curPage != 1);
        btnRight.gameObject.SetActive(curPage != maxPage);
        txtPage.gameObject.SetActive(maxPage != 1);

        // On page 2 at 15 per page, cells show list indices 15 to 29.
        int startIndex = (curPage - 1) * curOnePageNum;
        int count = CurListCount();
        txtEmptyTip.gameObject.SetActive(count == 0);

        // Every cell on the page is visited; cells past the end of the list are cleared, which
        // hides them.
        for (int i = 0; i < curOnePageNum; i++)
        {
            int index = startIndex + i;
            switch (levelState)
            {
                case LevelType.Normal:
                case LevelType.Mod:
                case LevelType.Challenge:
                    LevelGridProxy proxy = puzzleProxyList[i];
                    if (index < count)
                    {
                        RefLevel level = curLevelList[index];
                        // A level whose type differs from the window's type is logged and
                        // overwritten, so later code sees the window's type.
                        if (level.LevelType != levelState)
                        {
                            Debug.LogError("levelType error :" + level.ID + "/" + level.LevelType + "/" + levelState);
                            level.LevelType = levelState;
                        }
                        proxy.SetData(level);
                    }
                    else
                    {
                        proxy.ClearData();
                    }
                    break;
                case LevelType.Jigsaw:
                    JigsawGridProxy jigsawProxy = jigsawProxyList[i];
                    if (index < count)
                    {
                        RefLevel level = curLevelList[index];
                        jigsawProxy.SetData(level);
                    }
                    else
                    {
                        jigsawProxy.ClearData();
                    }
                    break;
                case LevelType.Random:
                    RandomGridProxy randomProxy = randomProxyList[i];
                    if (index < count)
                    {
                        RandomLevelInfo randomInfo = randomLevelList[index];
                        randomProxy.SetData(randomInfo);
                    }
                    else
                    {
                        randomProxy.ClearData();
                    }
                    break;
            }
        }

        // Shows the page as current/total, for example 2/3.
        Util.SetText(txtPage, curPage + "/" + maxPage);
    }

    /// <summary>
    /// 获取下一关
    /// </summary>
    public RefLevel GetNextLevel(RefLevel level)
    {
        // Returns the level after the given one in curLevelList, matched by reference. It returns
        // null when the list is empty, when the level is last, or when the level is not found. It
        // searches whichever list the last LoadData or open loaded.
        int count = CurListCount();

        if (count == 0)
        {
            return null;
        }

        bool bFind = false;
        for (int i = 0; i < count; i++)
        {
            // This local hides the curLevel field inside the loop.
            RefLevel curLevel = curLevelList[i];
            if (bFind)
            {
                return curLevel;
            }
            else
            {
                if (curLevel == level)
                {
                    bFind = true;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 返回当前可能出现的关卡数量
    /// </summary>
    int CurListCount()
    {
        // The count comes from randomLevelList for Random and from curLevelList for every other
        // type.
        if (levelState == LevelType.Random)
        {
            return randomLevelList.Count;
        }
        return curLevelList.Count;
    }

    #endregion
}
