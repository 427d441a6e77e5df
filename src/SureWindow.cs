/*
 * Confirmation dialog. OpenWindow sets the title and description, stores a confirm callback and an
 * optional cancel callback, then opens the window. Either button plays a click, runs its callback
 * at most once and closes the dialog. Both callbacks are replaced on every OpenWindow call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SureWindow : BaseWindowWrapper<SureWindow>
{
    Text txtTitle;
    Text txtDesc;
    Button btnSure;
    Button btnCancel;

    Action sureCallback;
    Action cancelCallBack;

    protected override void InitCtrl()
    {
        txtTitle = Util.GetChildControl<Text>(gameObject, "txtTitle");
        txtDesc = Util.GetChildControl<Text>(gameObject, "txtDesc");
        btnSure = Util.GetChildControl<Button>(gameObject, "btnSure");
        btnCancel = Util.GetChildControl<Button>(gameObject, "btnCancel");
    }

    protected override void OnPreOpen()
    {
    }

    protected override void OnOpen()
    {
    }

    #region 点击事件

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnSureClick);
        btnCancel.onClick.AddListener(OnCancelClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnSureClick);
        btnCancel.onClick.RemoveListener(OnCancelClick);
    }

    /// <summary>
    /// The cancel callback defaults to null; Cancel then just closes the dialog.
    /// </summary>
    public void OpenWindow(string title, string desc, Action _sureCallBack, Action _cancelCallBack = null)
    {
        Util.SetText(txtTitle, title);
        Util.SetText(txtDesc, desc);
        sureCallback = _sureCallBack;
        cancelCallBack = _cancelCallBack;

        Singleton<WindowMgr>.Instance.OpenWindow<SureWindow>();
    }

    void OnSureClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");

        // The callback runs before the dialog closes, so anything it opens appears while this
        // window is still open.
        if (sureCallback != null)
        {
            sureCallback();
            // Cleared after running, so a second press can't run it again. A missing callback is
            // only logged, and the dialog still closes.
            sureCallback = null;
        }
        else
        {
            Debug.LogError("sureCallback is null");
        }
        Singleton<WindowMgr>.Instance.CloseWindow<SureWindow>();
    }

    void OnCancelClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");

        if (cancelCallBack != null)
        {
            cancelCallBack();
            // The cancel callback is also cleared after one use. A null cancel callback is normal
            // and isn't logged.
            cancelCallBack = null;
        }
        Singleton<WindowMgr>.Instance.CloseWindow<SureWindow>();
    }

    #endregion
}
