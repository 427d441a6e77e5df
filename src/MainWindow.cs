/*
 * Main menu window: InitCtrl takes each button from the MainButtonProxy child of the same name,
 * and InitMsg and ClearMsg add and remove the click listeners as the window opens and closes. The
 * five level buttons close this window and open the level list for their LevelType; the draw
 * button swaps to the editor window; settings opens over the menu without closing it. Each click
 * plays the click sound first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面：五种关卡、编辑器和设置
/// </summary>
public class MainWindow : BaseWindowWrapper<MainWindow>
{
    Button btnNormal;
    Button btnJigsaw;
    Button btnRandom;
    Button btnMod;
    Button btnChallenge;
    Button btnDraw;
    Button btnSetting;

    protected override void InitCtrl()
    {
        btnNormal = Util.GetChildControl<MainButtonProxy>(gameObject, "btnNormal").button;
        btnJigsaw = Util.GetChildControl<MainButtonProxy>(gameObject, "btnJigsaw").button;
        btnRandom = Util.GetChildControl<MainButtonProxy>(gameObject, "btnRandom").button;
        btnMod = Util.GetChildControl<MainButtonProxy>(gameObject, "btnMod").button;
        btnChallenge = Util.GetChildControl<MainButtonProxy>(gameObject, "btnChallenge").button;
        btnDraw = Util.GetChildControl<MainButtonProxy>(gameObject, "btnDraw").button;
        btnSetting = Util.GetChildControl<MainButtonProxy>(gameObject, "btnSetting").button;
    }

    /// <summary>
    /// Runs only on the first Open after a close, so each listener is added once.
    /// </summary>
    protected override void InitMsg()
    {
        btnNormal.onClick.AddListener(OnNormalClick);
        btnJigsaw.onClick.AddListener(OnJigsawClick);
        btnRandom.onClick.AddListener(OnRandomClick);
        btnMod.onClick.AddListener(OnModClick);
        btnChallenge.onClick.AddListener(OnChallengeClick);
        btnDraw.onClick.AddListener(OnDrawClick);
        btnSetting.onClick.AddListener(OnSettingClick);
    }

    /// <summary>
    /// Must remove exactly what InitMsg adds; a listener left behind would be added again on the
    /// next opening and fire twice.
    /// </summary>
    protected override void ClearMsg()
    {
        btnNormal.onClick.RemoveListener(OnNormalClick);
        btnJigsaw.onClick.RemoveListener(OnJigsawClick);
        btnRandom.onClick.RemoveListener(OnRandomClick);
        btnMod.onClick.RemoveListener(OnModClick);
        btnChallenge.onClick.RemoveListener(OnChallengeClick);
        btnDraw.onClick.RemoveListener(OnDrawClick);
        btnSetting.onClick.RemoveListener(OnSettingClick);
    }

    void OnNormalClick() { OpenSelectLevel(LevelType.Normal); }
    void OnJigsawClick() { OpenSelectLevel(LevelType.Jigsaw); }
    void OnRandomClick() { OpenSelectLevel(LevelType.Random); }
    void OnModClick() { OpenSelectLevel(LevelType.Mod); }
    void OnChallengeClick() { OpenSelectLevel(LevelType.Challenge); }

    void OpenSelectLevel(LevelType type)
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Singleton<WindowMgr>.Instance.CloseWindow<MainWindow>();
        // The level list is opened through its own OpenWindow with the type, not through
        // WindowMgr.
        BaseWindowWrapper<SelectLevelWindow>.Instance.OpenWindow(type);
    }

    void OnDrawClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Singleton<WindowMgr>.Instance.CloseWindow<MainWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<DrawWindow>();
    }

    void OnSettingClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        // The menu stays open beneath settings.
        Singleton<WindowMgr>.Instance.OpenWindow<SettingWindow>();
    }
}
