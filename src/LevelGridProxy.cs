/*
 * Drives one entry in the level list, showing either a challenge panel or a normal panel according
 * to LevelType. Saved progress is read from PlayerPrefs under keys derived from the level ID.
 * Levels with no saved score show the unknown overlay, while solved ones get a preview texture
 * scaled to fit the original image width. Pointer enter and exit broadcast EnterLevelGird and
 * ExitLevelGird and toggle the highlight, and pointer down closes the selection window and starts
 * the battle. All three pointer handlers do nothing after ClearData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 关卡列表_子物体
/// </summary>
public class LevelGridProxy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    Text txtSize;
    RawImage ri;
    Image imgUnknow;
    RefLevel data;
    PuzzleState puzzleState;
    StarProxy starProxy;
    Image imgSelect;
    /// <summary>
    /// Initial width of the preview, captured before SetData resizes it, so each reuse of the entry
    /// scales from the same base.
    /// </summary>
    float defaultRiSize;
    Text txtBestTime;

    Transform cvsNormal;
    Transform cvsChallenge;
    Text txtChallengeSize;
    Text txtScore;
    Text txtRank;

    void Awake()
    {
        txtSize = Util.GetChildControl<Text>(gameObject, "cvsNormal/txtSize");
        ri = Util.GetChildControl<RawImage>(gameObject, "imgContent");
        imgUnknow = Util.GetChildControl<Image>(gameObject, "imgUnknow");
        imgSelect = Util.GetChildControl<Image>(gameObject, "imgSelect");
        txtBestTime = Util.GetChildControl<Text>(gameObject, "cvsNormal/txtBestTime");

        cvsNormal = Util.GetChildControl<Transform>(gameObject, "cvsNormal");
        cvsChallenge = Util.GetChildControl<Transform>(gameObject, "cvsChallenge");
        txtChallengeSize = Util.GetChildControl<Text>(gameObject, "cvsChallenge/txtSize");
        txtScore = Util.GetChildControl<Text>(gameObject, "cvsChallenge/txtScore");
        txtRank = Util.GetChildControl<Text>(gameObject, "cvsChallenge/txtRank");

        GameObject go = Util.GetChildControl<Transform>(gameObject, "cvsNormal/cvsStar").gameObject;
        starProxy = new StarProxy(go);

        defaultRiSize = ri.rectTransform.sizeDelta.x;
    }

    public void SetData(RefLevel _refdata)
    {
        gameObject.SetActive(true);
        data = _refdata;

        if (data.LevelType == LevelType.Challenge)
        {
            cvsChallenge.gameObject.SetActive(true);
            cvsNormal.gameObject.SetActive(false);
            // The challenge score is kept under the ID plus "Score", separate from the normal
            // score stored under the bare ID.
            int score = PlayerPrefs.GetInt(data.ID + "Score", 0);
            puzzleState = score != 0 ? PuzzleState.Solve : PuzzleState.Unknow;
            Util.SetText(txtChallengeSize, data.Size.x + "x" + data.Size.y);
            txtScore.text = RefLanguage.GetValue("Score:") + (score == 0 ? "----" : score.ToString());//"分数:"
            // A zero score shows dashes for both the score and the rank.
            txtRank.text = RefLanguage.GetValue("Rank:") + (score == 0 ? "----" : RefLanguage.GetValue("loading"));//"排名:"
        }
        else
        {
            cvsChallenge.gameObject.SetActive(false);
            cvsNormal.gameObject.SetActive(true);
            int score = PlayerPrefs.GetInt(data.ID, 0);
            // The best time is stored under the ID plus "time" and is displayed only when a score
            // exists.
            float time = PlayerPrefs.GetFloat(data.ID + "time", 0);
            puzzleState = score != 0 ? PuzzleState.Solve : PuzzleState.Unknow;
            Util.SetText(txtSize, data.Size.x + "x" + data.Size.y);
            // The same score drives the star count.
            starProxy.SetNum(score);
            Util.SetText(txtBestTime, Singleton<ToolMgr>.Instance.GetTimeDesc(time));
            txtBestTime.gameObject.SetActive(score != 0);
        }
        imgSelect.gameObject.SetActive(false);
        imgUnknow.gameObject.SetActive(puzzleState == PuzzleState.Unknow);
        // Unknown levels stop here, leaving the RawImage texture and size from any earlier
        // SetData.
        if (puzzleState == PuzzleState.Unknow) return;

        Texture2D t2d = ToolMgr.GetTexture2D(data.ColorList, data.DrawList, data.Size.x, data.Size.y);
        ri.texture = t2d;
        float maxLen = Mathf.Max(data.Size.x, data.Size.y);
        // Fits the longer side to defaultRiSize, so a 15x30 level with a default of 120 gets
        // 60x120.
        ri.rectTransform.sizeDelta = new Vector2(data.Size.x / maxLen * defaultRiSize, data.Size.y / maxLen * defaultRiSize);
    }

    public void ClearData()
    {
        gameObject.SetActive(false);
        data = null;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (data == null) return;
        // Sends the level and its solved state with the enter message.
        Send.SendMsg(SendType.EnterLevelGird, data, puzzleState);
        imgSelect.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (data == null) return;
        Send.SendMsg(SendType.ExitLevelGird);
        imgSelect.gameObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (data == null) return;
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Singleton<WindowMgr>.Instance.CloseWindow<SelectLevelWindow>();
        Singleton<BattleMgr>.Instance.StartBattle(data);
    }
}
