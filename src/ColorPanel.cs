/*
 * Maps a point on the panel to a colour of one hue: SetColorPanel keeps the given colour's hue and
 * tints the panel with it at full saturation and value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 取色区域：横向为饱和度，纵向为亮度，以中心为原点（与 ColorManager.HSVChange 的摆放相反）
/// </summary>
public class ColorPanel : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rt;

    private float hue;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    public void SetColorPanel(Color color)
    {
        float s, v;
        Color.RGBToHSV(color, out hue, out s, out v);
        GetComponent<Image>().color = Color.HSVToRGB(hue, 1, 1);
    }

    public Color GetColorByPosition(Vector2 pos)
    {
        // Points are measured from the centre: on a 200-wide panel x = -100 gives s 0, x = 0 gives
        // 0.5 and x = 100 gives 1, and points outside are clamped; Awake must have set rt first.
        float s = Mathf.Clamp01((pos.x + rt.sizeDelta.x / 2) / rt.sizeDelta.x);
        float v = Mathf.Clamp01((pos.y + rt.sizeDelta.y / 2) / rt.sizeDelta.y);
        return Color.HSVToRGB(hue, s, v);
    }
}
