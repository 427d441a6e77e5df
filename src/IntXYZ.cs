/// <summary>
/// 三个整数（位置加颜色，或 RGB），index 为颜色序号
/// </summary>
public class IntXYZ
{
    /// <summary>
    /// A cell's x, y and colour-list index in a draw list, or red, green and blue from 0 to 255 in
    /// a colour.
    /// </summary>
    public int x;
    public int y;
    public int z;
    /// <summary>
    /// The colour's palette position; 0 unless set.
    /// </summary>
    public int index;

    public IntXYZ()
    {
    }

    public IntXYZ(int _x, int _y, int _z)
    {
        x = _x;
        y = _y;
        z = _z;
    }

    public IntXYZ(int _x, int _y, int _z, int _index)
    {
        x = _x;
        y = _y;
        z = _z;
        index = _index;
    }
}
