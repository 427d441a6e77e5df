/*
 * Window with a single confirm button that plays a click sound and closes this window. Its
 * listener is added in InitMsg and removed in ClearMsg.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// 不开放的界面
/// </summary>
public class NotOpenWindow : BaseWindowWrapper<NotOpenWindow>
{
    Button btnSure;
    protected override void InitCtrl()
    {
        btnSure = Util.GetChildControl<Button>(gameObject , "btnSure");
    }

    protected override void OnPreOpen()
    {

    }

    protected override void OnOpen()
    {

    }

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnSureClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnSureClick);
    }

    void OnSureClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Singleton<WindowMgr>.Instance.CloseWindow<NotOpenWindow>();
    }
}
