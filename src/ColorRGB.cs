using UnityEngine;

/// <summary>
/// 色相条
/// </summary>
public class ColorRGB : MonoBehaviour
{
    /// <summary>
    /// 色相条的值 0..1 对应的最亮、最饱和的颜色
    /// </summary>
    public Color GetColorBySliderValue(float value)
    {
        return Color.HSVToRGB(value, 1, 1);
    }
}
