/*
 * Runs the puzzle battle screen for a single level, covering its timer, cancel count, combo
 * scoring and result screen. RefreshWindow reads the level from BattleMgr.curLevel, resets the
 * counters and chooses a HUD layout by level type (Random, Challenge, or limited time and cancel).
 * Update counts play time and drives the combo animations. Messages from the grid call
 * OnLinkSuccess, OnCancelLink and OnPuzzleSuccess. OnPuzzleSuccess scores the run, saves records
 * to PlayerPrefs or BattleMgr, and starts COShowResult. That coroutine fades the result elements
 * in through ShowResult while the grid line background and the teaching overlay fade out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A singleton window wrapper. Its controls are looked up once in InitCtrl, and all play state is
/// reset by RefreshWindow each time the window opens or a battle restarts.
/// </summary>
public class BattleWindow : BaseWindowWrapper<BattleWindow>
{
    private CvsGridProxy cvsGridProxy;
    private Button btnBack;

    private Button btnResult;
    private Button btnReplay;
    private Text txtAuthor;
    private Text txtName;

    private Image imgPreviewGrayBg;
    private Image imgNoLineBg;
    private RawImage riPreview;
    private Text txtPreview;
    private Text txtStarRule;
    private Image imgPreviewBg;

    private Text txtLimitTime;
    private Text txtUseTime;

    private Text txtBestTime;
    private Text txtRandomUseTime;

    private Text txtLimitCancel;

    private CanvasRenderer rdTxtPreview;
    /// <summary>
    /// Width of the preview RawImage as laid out in the prefab. It is captured once so every
    /// level's preview can be scaled against the same longest side.
    /// </summary>
    private float defaultRiSize;
    private CanvasRenderer rdTxtAuthor;
    private CanvasRenderer rdTxtName;
    private CanvasRenderer rdTxtTip;
    private CanvasRenderer rdBtnReplay;
    private CanvasRenderer rdTxtReplay;
    private Image imgLineBg;
    private Transform cvsTeach;
    private Image imgArrow;
    private Image imgTeach;
    private bool isTeach;

    private StarProxy starProxy;
    /// <summary>
    /// Limit values are in seconds. useTime keeps growing every frame, even after the level ends.
    /// </summary>
    private int limitTime;//玩家关卡限定时间
    private float useTime;//玩家使用时间
    private int limitCancel;//关卡限定取消次数
    private int useCancel;

    /// <summary>
    /// Set by COShowResult and cleared by RefreshWindow. While it is true, the use-time text stops
    /// updating and the combo timer stops draining.
    /// </summary>
    private bool end;//关卡结束

    /// <summary>
    /// Read live on every access, so a change to BattleMgr.curLevel is seen right away. There is no
    /// local copy.
    /// </summary>
    private RefLevel data { get { return BattleMgr.Instance.curLevel; } }

    #region Challenge
    private Transform cvsChallenge;
    private Slider sldScore;
    private Text txtBestScore;
    private Text txtThisScore;
    private Text txtAddScore;
    private Text txtHit;
    private Text txtRank;
    private CanvasRenderer rdRank;
    private Button btnChallengeReplay;

    /// <summary>
    /// Length of the combo window in seconds. Each link restarts remainTime at this value.
    /// </summary>
    private float totalTime = 5;
    private float addScoreAnimTime = 0.5f;
    private float addHitAnimTime = 0.1f;
    private int curHit;
    private int curScore;
    private int bestScore;
    private int lastScore;
    private float remainTime;
    private float addScoreCurTime;
    private float addHitCurTime;
    #endregion
    /// <summary>
    /// The child paths must match the prefab hierarchy. rdRank is taken from txtRank, so txtRank
    /// has to be resolved first.
    /// </summary>
    protected override void InitCtrl()
    {
        cvsGridProxy = Util.GetChildControl<Transform>(this.gameObject, "imgBg").gameObject.AddMissingComponent<CvsGridProxy>();
        btnBack = Util.GetChildControl<Button>(this.gameObject, "btnBack");

        btnResult = Util.GetChildControl<Button>(this.gameObject, "resultui");
        btnReplay = Util.GetChildControl<Button>(this.gameObject, "resultui/btnReplay");
        txtAuthor = Util.GetChildControl<Text>(this.gameObject, "resultui/txtName/txtAuthor");
        txtName = Util.GetChildControl<Text>(this.gameObject, "resultui/txtName");

        txtPreview = Util.GetChildControl<Text>(this.gameObject, "imgPreview/riPreview/txtPreviewTip");
        riPreview = Util.GetChildControl<RawImage>(this.gameObject, "imgPreview/riPreview");
        imgPreviewBg = Util.GetChildControl<Image>(this.gameObject, "imgPreview");
        imgPreviewGrayBg = Util.GetChildControl<Image>(this.gameObject, "imgPreview/previewBg");
        imgNoLineBg = Util.GetChildControl<Image>(this.gameObject, "imgPreview/nolineBg");

        rdTxtPreview = txtPreview.GetComponent<CanvasRenderer>();
        // Read before RefreshWindow resizes the preview. Reading it later would pick up the
        // previous level's size.
        defaultRiSize = riPreview.rectTransform.sizeDelta.x;
        rdTxtAuthor = txtAuthor.GetComponent<CanvasRenderer>();
        rdTxtName = txtName.GetComponent<CanvasRenderer>();
        rdTxtTip = Util.GetChildControl<CanvasRenderer>(this.gameObject, "resultui/txtTip");

        GameObject star = Util.GetChildControl<Transform>(this.gameObject, "resultui/cvsStar").gameObject;
        starProxy = new StarProxy(star);

        txtStarRule = Util.GetChildControl<Text>(this.gameObject, "resultui/txtRule");

        txtLimitTime = Util.GetChildControl<Text>(this.gameObject, "txtLimitTime");
        txtUseTime = Util.GetChildControl<Text>(this.gameObject, "txtLimitTime/txtUseTime");

        txtBestTime = Util.GetChildControl<Text>(this.gameObject, "txtBestTime");
        txtRandomUseTime = Util.GetChildControl<Text>(this.gameObject, "txtBestTime/txtUseTime");

        imgLineBg = Util.GetChildControl<Image>(this.gameObject, "imgBg/cvsgrid/lineBg");

        txtLimitCancel = Util.GetChildControl<Text>(this.gameObject, "txtLimitCancel");

        rdBtnReplay = Util.GetChildControl<CanvasRenderer>(this.gameObject, "resultui/btnReplay");
        rdTxtReplay = Util.GetChildControl<CanvasRenderer>(this.gameObject, "resultui/btnReplay/Text");

        cvsChallenge = Util.GetChildControl<Transform>(this.gameObject, "cvsChallenge");
        sldScore= Util.GetChildControl<Slider>(this.gameObject, "cvsChallenge/sldScore");
        txtBestScore= Util.GetChildControl<Text>(this.gameObject, "cvsChallenge/txtBestScore");
        txtThisScore= Util.GetChildControl<Text>(this.gameObject, "cvsChallenge/txtThisScore");
        txtAddScore= Util.GetChildControl<Text>(this.gameObject, "cvsChallenge/txtAddScore");
        txtHit= Util.GetChildControl<Text>(this.gameObject, "cvsChallenge/txtHit");
        btnChallengeReplay = Util.GetChildControl<Button>(this.gameObject, "cvsChallenge/btnReplay");
        txtRank = Util.GetChildControl<Text>(this.gameObject, "cvsChallenge/txtRank");
        rdRank = txtRank.GetComponent<CanvasRenderer>();

        cvsTeach = Util.GetChildControl<Transform>(this.gameObject, "cvsTeach");
        imgArrow = Util.GetChildControl<Image>(this.gameObject, "cvsTeach/imgArrow");
        imgTeach = Util.GetChildControl<Image>(this.gameObject, "cvsTeach/imgTeach");
    }

    protected override void OnPreOpen()
    {
        RefreshWindow();
    }

    /// <summary>
    /// When the window is already open, it only resets the battle in place. Otherwise WindowMgr
    /// opens it, and OnPreOpen runs the same RefreshWindow.
    /// </summary>
    public void OpenWindow()
    {
        if (hasOpen)
        {
            RefreshWindow();
        }
        else
        {
            Singleton<WindowMgr>.Instance.OpenWindow<BattleWindow>();
        }
    }

    protected override void OnOpen()
    {
    }

    /// <summary>
    /// Every listener added here has a matching removal in ClearMsg. Both replay buttons share
    /// OnReplayClick, which restarts the battle.
    /// </summary>
    protected override void InitMsg()
    {
        this.cvsGridProxy.InitMsg();
        btnBack.onClick.AddListener(this.OnBackClick);
        btnResult.onClick.AddListener(this.OnResultClick);
        btnReplay.onClick.AddListener(this.OnReplayClick);
        btnChallengeReplay.onClick.AddListener(this.OnReplayClick);
        Send.RegisterMsg(SendType.PuzzleSuccess, this.OnPuzzleSuccess);
        Send.RegisterMsg(SendType.CancelLink, this.OnCancelLink);
        Send.RegisterMsg(SendType.LinkSuccess, OnLinkSuccess);

    }
    protected override void ClearMsg()
    {
        this.cvsGridProxy.ClearMsg();
        btnBack.onClick.RemoveListener(this.OnBackClick);
        btnResult.onClick.RemoveListener(this.OnResultClick);
        btnReplay.onClick.RemoveListener(this.OnReplayClick);
        btnChallengeReplay.onClick.RemoveListener(this.OnReplayClick);
        Send.UnregisterMsg(SendType.PuzzleSuccess, this.OnPuzzleSuccess);
        Send.UnregisterMsg(SendType.CancelLink, this.OnCancelLink);
        Send.UnregisterMsg(SendType.LinkSuccess, OnLinkSuccess);
    }

    /// <summary>
    /// Time accumulates every frame, including on the result screen. RefreshUseTime just stops
    /// showing it once end is set.
    /// </summary>
    void Update()
    {
        useTime += Time.deltaTime;
        RefreshUseTime();
        AnimUpdate();
    }

    private void AnimUpdate()
    {
        // Pops the combo text from scale 3 down to a target that grows with the combo count. A
        // combo of 1 targets 1, 11 targets 1 + 10/20 = 1.5, and 21 or more is capped at 2. The
        // whole pop lasts addHitAnimTime seconds.
        if (addHitCurTime < addHitAnimTime)
        {
            float percent = addHitCurTime / addHitAnimTime;
            float startScale = 3;
            float targetScale = 1 + Mathf.Min(1, (curHit - 1) * 1f / 20);
            float scale= Mathf.Lerp(startScale, targetScale, percent);
            txtHit.transform.localScale = Vector3.one * scale;
            addHitCurTime += Time.deltaTime;
        }
        // Counts the shown score up from lastScore to curScore over addScoreAnimTime. The
        // best-score text follows it only while the running value beats the stored best.
        if (addScoreCurTime < addScoreAnimTime)
        {
            float percent = addScoreCurTime / addScoreAnimTime;
            int curS = (int)Mathf.Lerp(lastScore, curScore, percent);
            txtThisScore.text = RefLanguage.GetValue("This Score:") + curS;
            if(curS>bestScore)
            {
                txtBestScore.text = RefLanguage.GetValue("Best Score:") + curS;
            }
            addScoreCurTime += Time.deltaTime;
            // On the frame the roll-up finishes, both texts snap to the exact score, because the
            // last lerp step usually falls short of curScore.
            if (addScoreCurTime >= addScoreAnimTime)
            {
                txtThisScore.text = RefLanguage.GetValue("This Score:") + curScore;
                if (curScore > bestScore)
                {
                    txtBestScore.text = RefLanguage.GetValue("Best Score:") + curScore;
                }
            }
        }

        // Drains the combo slider from 1 to 0 across totalTime. When it runs out, the combo UI is
        // hidden and curHit returns to 0, so the next link scores the base 10 again.
        if (remainTime >0 && !end)
        {
            float percent = remainTime / totalTime;
            sldScore.value= percent;
            remainTime -= Time.deltaTime;
            if (remainTime <= 0)
            {
                txtHit.gameObject.SetActive(false);
                txtAddScore.gameObject.SetActive(false);
                sldScore.gameObject.SetActive(false);
                curHit = 0;
            }
        }
    }

    /// <summary>
    /// Resets all per-battle state. It is called on open and again from OpenWindow when the window
    /// is already showing.
    /// </summary>
    private void RefreshWindow()
    {
        CameraFilterPack_Blur_Movie.Instance.Play();
        end = false;
        // Levels with IDs "1", "2" and "3" show a tutorial image loaded as sprite "teach" + ID.
        isTeach = data.ID == "1" || data.ID == "2" || data.ID == "3";
        if (isTeach)
        {
            cvsTeach.gameObject.SetActive(true);
            RefIcon.SetUISprite(imgTeach, "teach" + data.ID);
            imgTeach.SetNativeSize();
        }
        else
        {
            cvsTeach.gameObject.SetActive(false);
        }
        // Alpha 0 hides every result element and shows the grid line background and teaching
        // images fully. This undoes the previous run's result fade.
        ShowResult(0);
        cvsGridProxy.ClearData();
        cvsGridProxy.SetData(data);
        btnResult.gameObject.SetActive(false);
        Texture2D tex = ToolMgr.GetTexture2D(data.ColorList, data.DrawList, data.Size.x, data.Size.y);
        riPreview.texture = tex;
        // Keeps the preview's aspect ratio with its longer side at defaultRiSize. For example, a
        // 10x5 level with defaultRiSize 200 gets a 200x100 preview.
        float max = Mathf.Max(data.Size.x, data.Size.y);
        riPreview.rectTransform.sizeDelta = new Vector2(data.Size.x / max * defaultRiSize, data.Size.y / max * defaultRiSize);
        //根据面积设置可用时间，每个面积行过45s后+15s
        limitTime = Mathf.RoundToInt(Mathf.Sqrt(data.Size.x * data.Size.y) / 5 * 45 + 15);
        // Rounds up to the next multiple of 15, so 87 becomes 5*15+15 = 90 while 60 and 105 stay
        // as they are.
        limitTime = limitTime / 15 * 15 + (limitTime % 15 > 0 ? 15 : 0);
        useTime = 0;
        //根据面积设置可取消次数，每个面积行+1
        limitCancel = Mathf.RoundToInt(Mathf.Sqrt(data.Size.x * data.Size.y) / 5 * 1);
        useCancel = 0;

        if (data.LevelType == LevelType.Random)
        {
            txtLimitTime.gameObject.SetActive(false);
            txtLimitCancel.gameObject.SetActive(false);
            txtBestTime.gameObject.SetActive(true);
            txtUseTime.gameObject.SetActive(true);
            cvsChallenge.gameObject.SetActive(false);

            // Maps the level width to an entry of randomLevelList. Widths 5, 10 and 15 give 0, 1
            // and 2. Integer division drops any remainder, and a width under 5 gives -1.
            int index = data.Size.x / 5 - 1;
            float y = cvsGridProxy.GetBestTimePosY();
            // Places the best-time label 16 units above the Y position the grid reports.
            Util.SetPosY(txtBestTime.transform, y + 16);
            txtBestTime.text = RefLanguage.GetValue("Best Time:") + " " + ToolMgr.Instance.GetTimeDesc(BattleMgr.Instance.randomLevelList[index].BestTime, false);
        }
        else if (data.LevelType == LevelType.Challenge)
        {
            txtLimitTime.gameObject.SetActive(false);
            txtLimitCancel.gameObject.SetActive(false);
            txtBestTime.gameObject.SetActive(false);
            txtUseTime.gameObject.SetActive(false);
            cvsChallenge.gameObject.SetActive(true);
            InitChallengeInfo();
        }
        else
        {
            txtLimitTime.gameObject.SetActive(true);
            txtLimitCancel.gameObject.SetActive(true);
            txtBestTime.gameObject.SetActive(false);
            txtUseTime.gameObject.SetActive(true);
            cvsChallenge.gameObject.SetActive(false);

            txtLimitTime.text = RefLanguage.GetValue("Limit Time:") + " " + ToolMgr.Instance.GetTimeDesc(limitTime, false);
            txtLimitCancel.text = RefLanguage.GetValue("Cancel Count") + " " + useCancel + "/" + limitCancel;
        }

        RefreshUseTime();
    }

    /// <summary>
    /// The challenge best score is stored in PlayerPrefs under the key level ID + "Score", and
    /// defaults to 0.
    /// </summary>
    private void InitChallengeInfo()
    {
        bestScore = PlayerPrefs.GetInt(data.ID + "Score", 0);
        curScore = 0;
        curHit = 0;
        remainTime = 0;
        lastScore = 0;
        txtBestScore.text = RefLanguage.GetValue("Best Score:") + bestScore;
        txtThisScore.text = RefLanguage.GetValue("This Score:") + curScore;
        txtAddScore.text = "+" + 0;
        sldScore.value = 0;
        txtHit.text = RefLanguage.GetValue("Hit") + " x " + curHit;
        txtHit.transform.localScale = Vector3.one;
        txtHit.gameObject.SetActive(false);
        txtAddScore.gameObject.SetActive(false);
        sldScore.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every link, whatever the level type. Only Challenge levels make the score panel
    /// visible.
    /// </summary>
    private void OnLinkSuccess(params object[] objs)
    {
        AddScore();
    }
    private void AddScore()
    {
        // Uses the combo count and remaining window from before this link. The first link gives
        // 10. One made 2 seconds later (remainTime about 3) gives 10 + 1*(5 + 1) = 16, and an
        // instant third gives 10 + 2*(5 + 2) = 24.
        int add = 10 + curHit * (5 + (int)(0.5f*remainTime));
        curHit++;
        remainTime = totalTime;
        addScoreCurTime = 0;
        addHitCurTime = 0;
        txtHit.gameObject.SetActive(true);
        txtAddScore.gameObject.SetActive(true);
        sldScore.gameObject.SetActive(true);
        txtHit.text = RefLanguage.GetValue("Hit") + " x " + curHit;
        txtAddScore.text = "+" + add;
        // lastScore keeps the score before this link so AnimUpdate can roll the display up from
        // it.
        lastScore = curScore;
        curScore += add;
    }

    private void RefreshUseTime()
    {
        // Freezes both texts at the time shown when the level ended.
        if (end) return;
        // Both labels are written every frame, whichever of them is visible for the current level
        // type.
        txtUseTime.text = RefLanguage.GetValue("Use Time:") + " " + ToolMgr.Instance.GetTimeDesc(useTime, true);
        txtRandomUseTime.text = RefLanguage.GetValue("Use Time:") + " " + ToolMgr.Instance.GetTimeDesc(useTime, true);
    }

    private void OnBackClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        CameraFilterPack_Blur_Movie.Instance.Play();
        Singleton<WindowMgr>.Instance.CloseWindow<BattleWindow>();
        // Returns the level-select window to the page that holds the level just left.
        BaseWindowWrapper<SelectLevelWindow>.Instance.OpenLastPage(Singleton<BattleMgr>.Instance.curLevel);
    }

    private void OnResultClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("next");
        Singleton<BattleMgr>.Instance.NextBattle();
    }

    private void OnReplayClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Singleton<BattleMgr>.Instance.RestartBattle();
    }

    /// <summary>
    /// Scoring starts at 1 star. Finishing within limitTime adds one, and staying within
    /// limitCancel adds another, for at most 3.
    /// </summary>
    private void OnPuzzleSuccess(params object[] objs)
    {
        btnResult.gameObject.SetActive(true);
        // The name is hidden for Jigsaw and Random levels but is still filled in and positioned.
        txtName.gameObject.SetActive((data.LevelType != LevelType.Jigsaw) && (data.LevelType != LevelType.Random));
        Util.SetText(txtName, data.Name);
        Util.SetPosY(txtName.transform, cvsGridProxy.GetNamePosY());
        Util.SetPosY(rdTxtTip.transform, cvsGridProxy.GetTipPosY());
        // The literal author name "no one" is replaced with its localised text, and any other name
        // is shown as stored.
        txtAuthor.text = RefLanguage.GetValue("by") + "  " + (data.AuthorName.Equals("no one") ? RefLanguage.GetValue("no one") : data.AuthorName);
        // Puts the author label to the right of the centred name: half the name width plus the
        // author width plus a 50-unit gap.
        Util.SetPosX(txtAuthor.transform, txtName.preferredWidth / 2 + txtAuthor.preferredWidth + 50);
        int starCount = 1;
        bool inLimitTime = false;
        bool inLimitCancel = false;
        if (useTime <= limitTime)
        {
            starCount++;
            inLimitTime = true;
        }
        if (useCancel <= limitCancel)
        {
            starCount++;
            inLimitCancel = true;
        }
        starProxy.SetStar(true, inLimitTime, inLimitCancel);


        if (data.LevelType == LevelType.Random)
        {
            // Uses the same width-to-index mapping as RefreshWindow, stores the whole seconds of
            // this run, and counts one more play.
            int index = data.Size.x / 5 - 1;
            BattleMgr.Instance.randomLevelList[index].BestTime = (int)useTime;
            BattleMgr.Instance.randomLevelList[index].PlayCount++;
        }
        else if (data.LevelType == LevelType.Challenge)
        {
            // The challenge best is overwritten only when this run beats it. bestScore itself
            // stays unchanged until the next InitChallengeInfo.
            if (curScore > bestScore)
            {
                PlayerPrefs.SetInt(data.ID + "Score", curScore);
            }
            txtRank.text = RefLanguage.GetValue("Rank:") + RefLanguage.GetValue("loading");
        }
        else
        {
            // Normal levels keep stars under the key level ID and time under ID + "time". A stored
            // time of 0 means no record yet, so the first clear always saves its time.
            int bestStarCount = PlayerPrefs.GetInt(data.ID, 0);
            float bestTime = PlayerPrefs.GetFloat(data.ID + "time", 0);
            if (starCount > bestStarCount)
            {
                PlayerPrefs.SetInt(data.ID, starCount);
            }
            if (bestTime == 0 || (bestTime != 0 && bestTime > useTime))
            {
                PlayerPrefs.SetFloat(data.ID + "time", useTime);
            }
        }
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("success");
        // Runs through CoDelegator rather than this MonoBehaviour's StartCoroutine.
        CoDelegator.Coroutine(COShowResult());
    }

    private void OnCancelLink(params object[] objs)
    {
        // Counts every cancel with no upper bound. Going past limitCancel only costs the cancel
        // star when the puzzle is solved.
        useCancel++;
        txtLimitCancel.text = RefLanguage.GetValue("Cancel Count") + " " + useCancel + "/" + limitCancel;
    }

    /// <summary>
    /// Sets end first, so the timer text and combo countdown freeze before the fade begins.
    /// </summary>
    IEnumerator COShowResult()
    {
        end = true;
        // The result button is disabled for the 0.8 second fade, which keeps NextBattle from
        // firing mid-animation.
        btnResult.enabled = false;
        // The preview is hidden for Random levels, the rank only shows for Challenge levels, and
        // stars and their rule only show for levels that are neither.
        rdRank.gameObject.SetActive(data.LevelType == LevelType.Challenge);
        imgPreviewGrayBg.gameObject.SetActive(data.LevelType != LevelType.Random);
        txtPreview.gameObject.SetActive(data.LevelType != LevelType.Random);
        riPreview.gameObject.SetActive(data.LevelType != LevelType.Random);
        imgPreviewBg.gameObject.SetActive(data.LevelType != LevelType.Random);
        imgNoLineBg.gameObject.SetActive(data.LevelType != LevelType.Random);
        starProxy.Show((data.LevelType != LevelType.Random) && (data.LevelType != LevelType.Challenge));
        txtStarRule.gameObject.SetActive(data.LevelType != LevelType.Random && data.LevelType != LevelType.Challenge);

        float animTime = 0.8f;
        float startTime = Time.time;
        float curPer = 0;
        // Steps curPer from 0 toward 1 once per frame, clamped to the 0..1 range.
        while (Time.time - startTime <= animTime)
        {
            curPer = (Time.time - startTime) / animTime;
            curPer = Mathf.Clamp(curPer, 0, 1);
            ShowResult(curPer);
            yield return null;
        }
        // The loop usually exits on a frame short of 1, so the final state is applied once more at
        // full strength.
        curPer = 1;
        ShowResult(curPer);
        btnResult.enabled = true;
    }

    /// <summary>
    /// Result elements fade in with curPer. The grid line background, teaching arrow and teaching
    /// image fade out with 1 - curPer. At 0 only the play view is visible, and at 1 only the result
    /// is.
    /// </summary>
    private void ShowResult(float curPer)
    {
        rdTxtAuthor.SetAlpha(curPer);
        rdTxtName.SetAlpha(curPer);
        rdTxtTip.SetAlpha(curPer);
        txtStarRule.SetAlpha(curPer);
        imgLineBg.SetAlpha(1 - curPer);

        rdBtnReplay.SetAlpha(curPer);
        rdTxtReplay.SetAlpha(curPer);
        rdRank.SetAlpha(curPer);

        riPreview.SetAlpha(curPer);
        imgPreviewBg.SetAlpha(curPer);
        imgNoLineBg.SetAlpha(curPer);
        imgPreviewGrayBg.SetAlpha(curPer);
        rdTxtPreview.SetAlpha(curPer);

        cvsGridProxy.ShowResult(curPer);
        starProxy.ShowResult(curPer);

        imgArrow.SetAlpha(1 - curPer);
        imgTeach.SetAlpha(1 - curPer);
    }
}
