/// <summary>
/// 加载界面
/// </summary>
public class LoadingWindow : BaseWindowWrapper<LoadingWindow>
{
}
