/*
 * Loads a sprite from the Resources path Atlas/atlas/sprite onto an Image and can resize the Image
 * to that sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITool
{
    /// <summary>
    /// 从图集 Atlas/{atlas}/{sprite} 设置图片
    /// </summary>
    public static void SetSprite(Image img, string atlas, string sprite, bool nativeSize)
    {
        img.sprite = Resources.Load<Sprite>("Atlas/" + atlas + "/" + sprite);
        if (nativeSize)
        {
            img.SetNativeSize();
        }
    }
}
