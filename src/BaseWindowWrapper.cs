/*
 * Base for windows kept one per type: the first read of Instance makes a GameObject named after
 * the type, runs InitCtrl while it is still active, then hides it. Open registers messages only on
 * the first opening since the last close, then calls OnPreOpen, shows the window and calls OnOpen;
 * Close unregisters and hides, and does nothing when the window is not open.
 */
using UnityEngine;

/// <summary>
/// 界面基类：Instance 第一次访问时创建界面（隐藏，已 InitCtrl），由 WindowMgr 打开和关闭
/// </summary>
public class BaseWindowWrapper<T> : MonoBehaviour where T : BaseWindowWrapper<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                m_instance = go.AddComponent<T>();
                m_instance.InitCtrl();
                go.SetActive(false);
            }
            return m_instance;
        }
    }

    public bool hasOpen { get; private set; }

    protected virtual void InitCtrl()
    {
    }

    protected virtual void OnPreOpen()
    {
    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void InitMsg()
    {
    }

    protected virtual void ClearMsg()
    {
    }

    /// <summary>
    /// 已打开的界面再打开只刷新，不重复注册消息
    /// </summary>
    public void Open()
    {
        if (!hasOpen)
        {
            InitMsg();
        }
        OnPreOpen();
        gameObject.SetActive(true);
        hasOpen = true;
        OnOpen();
    }

    public void Close()
    {
        if (!hasOpen)
        {
            return;
        }
        ClearMsg();
        gameObject.SetActive(false);
        hasOpen = false;
    }
}
