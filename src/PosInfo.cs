/// <summary>
/// 格子坐标
/// </summary>
public class PosInfo
{
    /// <summary>
    /// Grid cell coordinates, x then y.
    /// </summary>
    public int x;
    public int y;

    public PosInfo(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
