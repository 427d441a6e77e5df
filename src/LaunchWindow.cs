/// <summary>
/// 开屏界面
/// </summary>
public class LaunchWindow : BaseWindowWrapper<LaunchWindow>
{
}
