/*
 * Helpers for colours and level data: converts between 0–255 integer triples and Unity colours,
 * builds a point-filtered texture from a level's palette and drawn cells, and gives a fresh copy
 * of the default 32-colour palette. It also picks random numbers and sound names, formats times,
 * and parses a tab-separated level line in LevelColumns order into a RefLevel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 工具方法：颜色、纹理、随机数、时间显示、音效和关卡解析
/// </summary>
public class ToolMgr : Singleton<ToolMgr>
{
    /// <summary>
    /// 调色板的默认 32 种颜色 (r,g,b)
    /// </summary>
    private static readonly int[] DefaultColors = new int[]
    {
        231, 76, 60,    230, 126, 34,   241, 196, 15,   46, 204, 113,
        26, 188, 156,   52, 152, 219,   155, 89, 182,   52, 73, 94,
        192, 57, 43,    211, 84, 0,     243, 156, 18,   39, 174, 96,
        22, 160, 133,   41, 128, 185,   142, 68, 173,   44, 62, 80,
        255, 255, 255,  236, 240, 241,  189, 195, 199,  149, 165, 166,
        127, 140, 141,  0, 0, 0,        255, 105, 180,  255, 182, 193,
        139, 69, 19,    210, 180, 140,  128, 128, 0,    0, 128, 128,
        255, 0, 255,    0, 255, 255,    128, 0, 0,      0, 0, 128,
    };

    /// <summary>
    /// 关卡表的列顺序，编辑器按此顺序保存
    /// </summary>
    private static readonly string[] LevelColumns = new string[]
    {
        "ID", "Name", "AuthorName", "Size", "BGColor", "ColorList", "PuzzleList", "DrawList", "LevelType", "Param",
    };

    /// <summary>
    /// w×h 的点采样纹理：DrawList 的格子取 ColorList 中的颜色，其余透明
    /// </summary>
    public static Texture2D GetTexture2D(List<IntXYZ> colorList, List<IntXYZ> drawList, int width, int height)
    {
        // Cells not in drawList keep the default colour (0,0,0,0), which is transparent; SetPixels
        // fills rows from the bottom, so y 0 is the bottom row.
        Texture2D texture = new Texture2D(width, height);
        texture.filterMode = FilterMode.Point;
        Color[] colors = new Color[width * height];
        for (int i = 0; i < drawList.Count; i++)
        {
            IntXYZ xyz = drawList[i];
            // With width 4, the cell x 1, y 2 goes to index 2 × 4 + 1 = 9, and z picks its colour
            // from colorList.
            colors[xyz.y * width + xyz.x] = GetColor(colorList[xyz.z]);
        }
        texture.SetPixels(colors);
        texture.Apply();
        return texture;
    }

    public static Color GetColor(IntXYZ xyz)
    {
        return GetColor(xyz.x, xyz.y, xyz.z);
    }

    public static Color GetColor(int r, int g, int b)
    {
        // Each channel is divided by 255 and alpha is always 1: 255, 128, 0 gives (1, 0.502, 0,
        // 1).
        return new Color(r / 255f, g / 255f, b / 255f, 1);
    }

    public static List<Color> GetColorList(List<IntXYZ> list)
    {
        List<Color> result = new List<Color>();
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(GetColor(list[i]));
        }
        return result;
    }

    public static IntXYZ GetXYZ(Color color)
    {
        // The inverse of GetColor with rounding, so 0.502 × 255 gives 128 again; alpha is dropped
        // and index stays 0.
        return new IntXYZ(Mathf.RoundToInt(color.r * 255), Mathf.RoundToInt(color.g * 255), Mathf.RoundToInt(color.b * 255));
    }

    /// <summary>
    /// [min, max)
    /// </summary>
    public static int Range(int min, int max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// [min, max]
    /// </summary>
    public static int RangeWithMax(int min, int max)
    {
        // Adds one because the integer Random.Range leaves out its upper bound.
        return Random.Range(min, max + 1);
    }

    /// <summary>
    /// 每次返回新的列表，调用者会修改和删除
    /// </summary>
    public List<IntXYZ> GetDefaultColorList()
    {
        List<IntXYZ> list = new List<IntXYZ>();
        // The i-th triple, at offsets 3i, 3i+1 and 3i+2, becomes one colour with index i.
        for (int i = 0; i < DefaultColors.Length / 3; i++)
        {
            list.Add(new IntXYZ(DefaultColors[i * 3], DefaultColors[i * 3 + 1], DefaultColors[i * 3 + 2], i));
        }
        return list;
    }

    /// <summary>
    /// "mm:ss" 或 "mm:ss.ff"
    /// </summary>
    public string GetTimeDesc(float seconds, bool showMillisecond = true)
    {
        // 125.678 seconds gives "02:05.67": the fraction is cut, not rounded, and minutes are not
        // capped, so 6000 seconds gives "100:00".
        int total = (int)seconds;
        string desc = string.Format("{0:00}:{1:00}", total / 60, total % 60);
        if (showMillisecond)
        {
            desc += string.Format(".{0:00}", (int)((seconds - total) * 100));
        }
        return desc;
    }

    /// <summary>
    /// 在该颜色上看得清的数字颜色：黑或白
    /// </summary>
    public Color GetNumColor(Color color)
    {
        // Weighted brightness: numbers are black above 0.6 and white otherwise; yellow (1,1,0)
        // gives 0.886, so black.
        float light = color.r * 0.299f + color.g * 0.587f + color.b * 0.114f;
        return light > 0.6f ? Color.black : Color.white;
    }

    public void PlayRandomDraw()
    {
        // Plays draw0, draw1 or draw2, because Range leaves out 3.
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("draw" + Range(0, 3));
    }

    public void PlayRandomLinkSuccess()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("link" + Range(0, 3));
    }

    /// <summary>
    /// 解析编辑器保存的一行关卡
    /// </summary>
    public RefLevel GetModLevel(string str)
    {
        // Missing trailing columns read as empty and extra ones are ignored; the row is loaded
        // with line number 0.
        string[] array = str.Trim().Split('\t');
        Dictionary<string, string> value = new Dictionary<string, string>();
        for (int i = 0; i < LevelColumns.Length; i++)
        {
            value[LevelColumns[i]] = i < array.Length ? array[i] : string.Empty;
        }
        RefLevel level = new RefLevel();
        level.LoadByLine(value, 0);
        return level;
    }
}
