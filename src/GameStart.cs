/*
 * Starts the game over several frames: the launch window shows for one frame, then the loading
 * window stays up while the basic data and then the full tables load through CoDelegator, and
 * finally battle setup runs and the main window opens.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 游戏入口：开屏、加载数据表，然后打开主界面
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(CoStart());
    }

    IEnumerator CoStart()
    {
        Singleton<WindowMgr>.Instance.OpenWindow<LaunchWindow>();
        yield return null;

        Singleton<WindowMgr>.Instance.CloseWindow<LaunchWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<LoadingWindow>();
        RefDataMgr.Instance.InitBasic();
        // Waits for the table coroutine to finish before BattleMgr or the main window can use the
        // tables.
        yield return CoDelegator.Coroutine(RefDataMgr.Instance.Init());

        Singleton<BattleMgr>.Instance.Init();
        Singleton<WindowMgr>.Instance.CloseWindow<LoadingWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<MainWindow>();
    }
}
