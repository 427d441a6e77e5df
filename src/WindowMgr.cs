/// <summary>
/// 界面管理：打开和关闭界面
/// </summary>
public class WindowMgr : Singleton<WindowMgr>
{
    public void OpenWindow<T>() where T : BaseWindowWrapper<T>
    {
        // The constraint ties T to its own wrapper type, whose static Instance receives the call.
        // CloseWindow mirrors this.
        BaseWindowWrapper<T>.Instance.Open();
    }

    public void CloseWindow<T>() where T : BaseWindowWrapper<T>
    {
        BaseWindowWrapper<T>.Instance.Close();
    }
}
