/*
 * Drives one random-level cell in the level selection window. SetData fills in the title, best
 * time, play count and a background picked by the level's index. Pointer hover toggles a highlight
 * image. Pressing the cell closes the selection window and starts a battle with that level's data.
 * SetData and the pointer handlers rely on the child controls that Awake looks up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RandomGridProxy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    RandomLevelInfo randomLevelInfo;

    Text txtTitle;
    Text txtBestTime;
    Text txtPlayCount;

    Image imgSelect;
    Image imgBg;

    void Awake()
    {
        txtTitle = Util.GetChildControl<Text>(gameObject, "txtTitle");
        txtBestTime = Util.GetChildControl<Text>(gameObject, "txtBestTimeTitle/txtBestTime");
        txtPlayCount = Util.GetChildControl<Text>(gameObject, "txtPlayCountTitle/txtPlayCount");
        imgSelect = Util.GetChildControl<Image>(gameObject, "imgSelect");
        imgBg = Util.GetChildControl<Image>(gameObject, "imgBg");
    }

    public void SetData(RandomLevelInfo _randomLevelInfo)
    {
        randomLevelInfo = _randomLevelInfo;
        gameObject.SetActive(true);

        // The highlight starts hidden on each refill and is shown only while the pointer is over
        // the cell.
        imgSelect.gameObject.SetActive(false);
        Util.SetText(txtTitle, randomLevelInfo.data.Name);

        Util.SetText(txtBestTime, Singleton<ToolMgr>.Instance.GetTimeDesc(randomLevelInfo.BestTime, false));
        Util.SetText(txtPlayCount, randomLevelInfo.PlayCount);

        // The sprite name is randomBg plus the index, so index 2 gives randomBg2.
        RefIcon.SetUISprite(imgBg, "randomBg" + randomLevelInfo.index);
    }

    public void ClearData()
    {
        gameObject.SetActive(false);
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
        // Guards against a press on a cell that has never received data.
        if (randomLevelInfo == null)
        {
            Debug.LogError("data is null");
            return;
        }

        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        // The selection window is closed before the battle starts.
        Singleton<WindowMgr>.Instance.CloseWindow<SelectLevelWindow>();

        // A level type other than Random is logged and overwritten, so the battle always receives
        // a Random level.
        if (randomLevelInfo.data.LevelType != LevelType.Random)
        {
            Debug.LogError("levelType error :" + randomLevelInfo.data.ID + "/" + randomLevelInfo.data.LevelType + "/" + LevelType.Random);
            randomLevelInfo.data.LevelType = LevelType.Random;
        }

        Singleton<BattleMgr>.Instance.StartBattle(randomLevelInfo.data);
    }
}
