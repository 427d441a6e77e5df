/*
 * Lets the player switch the game's language between Chinese and English. InitCtrl finds the two
 * buttons by child name, InitMsg attaches the click handlers, and ClearMsg detaches them, so
 * InitCtrl must run before InitMsg. Each click plays a sound, sets the static RefLanguage.CurLang
 * and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingWindow : BaseWindowWrapper<SettingWindow>
{
    Button btnChinese;
    Button btnEnglish;

    protected override void InitCtrl()
    {
        btnChinese = Util.GetChildControl<Button>(this.gameObject, "btnChinese");
        btnEnglish = Util.GetChildControl<Button>(this.gameObject, "btnEnglish");
    }

    protected override void OnPreOpen()
    {
        
    }

    protected override void OnOpen()
    {

    }

    protected override void InitMsg()
    {
        btnChinese.onClick.AddListener(OnChineseClick);
        btnEnglish.onClick.AddListener(OnEnglishClick);
    }

    protected override void ClearMsg()
    {
        // Removes the same handlers InitMsg added, so listeners do not stack up across InitMsg
        // calls.
        btnChinese.onClick.RemoveListener(OnChineseClick);
        btnEnglish.onClick.RemoveListener(OnEnglishClick);
    }

    void OnChineseClick()
    {
        SoundManager.Instance.PlaySound("click");
        // Sets the language before the window is closed.
        RefLanguage.CurLang = SystemLanguage.Chinese;
        WindowMgr.Instance.CloseWindow<SettingWindow>();
    }

    void OnEnglishClick()
    {
        SoundManager.Instance.PlaySound("click");
        RefLanguage.CurLang = SystemLanguage.English;
        WindowMgr.Instance.CloseWindow<SettingWindow>();
    }

}
