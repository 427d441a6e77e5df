/*
 * Drives one jigsaw entry in the level list. SetData reads the saved score under the level ID to
 * decide between solved and unknown, then shows an overlay for unknown levels or a generated
 * preview for solved ones. The overlay uses a lock sprite when the level has no puzzles. Hovering
 * toggles the highlight. Pressing plays a click, then either opens NotOpenWindow for levels
 * without puzzles or closes level selection and starts the battle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 关卡列表_子物体
/// </summary>
public class JigsawGridProxy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    RawImage ri;
    Image imgUnknow;
    RefLevel data;
    PuzzleState puzzleState;
    Image imgSelect;
    /// <summary>
    /// Preview width captured in Awake, used as the box that the aspect-scaled image must fit
    /// inside.
    /// </summary>
    float defaultRiSize;

    void Awake()
    {
        ri = Util.GetChildControl<RawImage>(gameObject, "riPreview");
        imgUnknow = Util.GetChildControl<Image>(gameObject, "imgUnknow");
        imgSelect = Util.GetChildControl<Image>(gameObject, "imgSelect");
        defaultRiSize = ri.rectTransform.sizeDelta.x;
    }

    public void SetData(RefLevel _refdata)
    {
        gameObject.SetActive(true);
        data = _refdata;

        int score = PlayerPrefs.GetInt(data.ID, 0);
        // Any nonzero stored score counts as solved.
        puzzleState = score != 0 ? PuzzleState.Solve : PuzzleState.Unknow;
        imgSelect.gameObject.SetActive(false);
        imgUnknow.gameObject.SetActive(puzzleState == PuzzleState.Unknow);
        RefIcon.SetUISprite(imgUnknow, data.PuzzleList.Count == 0 ? "jigsawUnknowLock" : "jigsawUnknow");
        // Unknown levels stop here, so the RawImage keeps the texture and size from any earlier
        // SetData.
        if (puzzleState == PuzzleState.Unknow) return;

        Texture2D t2d = ToolMgr.GetTexture2D(data.ColorList, data.DrawList, data.Size.x, data.Size.y);
        ri.texture = t2d;
        float maxLen = Mathf.Max(data.Size.x, data.Size.y);
        // The longer side gets defaultRiSize, so a 20x10 level with a default of 100 gives 100x50.
        ri.rectTransform.sizeDelta = new Vector2(data.Size.x / maxLen * defaultRiSize, data.Size.y / maxLen * defaultRiSize);
    }

    public void ClearData()
    {
        gameObject.SetActive(false);
        data = null;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        imgSelect.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        imgSelect.gameObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (data == null)
        {
            Debug.LogError("data is null");
            return;
        }
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        if (data.PuzzleList.Count == 0)
        {
            //不开放
            Singleton<WindowMgr>.Instance.OpenWindow<NotOpenWindow>();
            return;
        }
        Singleton<WindowMgr>.Instance.CloseWindow<SelectLevelWindow>();
        if (data.LevelType != LevelType.Jigsaw)
        {
            Debug.LogError("levelType error :" + data.ID + "/" + data.LevelType + "/" + LevelType.Jigsaw);
            // The type is overwritten on the level data itself before StartBattle, so the battle
            // receives it as a jigsaw level.
            data.LevelType = LevelType.Jigsaw;//强制设置
        }
        Singleton<BattleMgr>.Instance.StartBattle(data);
    }
}
