/*
 * Static helpers that set one property of a UI graphic, outline or transform. Each struct value is
 * read back first, so the parts that are not named keep their values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 常用 UI 工具
/// </summary>
public static class Util
{
    public static T GetChildControl<T>(GameObject go, string path)
    {
        // Transform.Find reads the path, so nested children can be reached through '/' separators,
        // as in "Panel/Title".
        return go.transform.Find(path).GetComponent<T>();
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        // An existing T is reused, so repeated calls do not stack a second copy of the same
        // component type.
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    public static void SetText(Text txt, string str)
    {
        txt.text = str;
    }

    public static void SetText(Text txt, int num)
    {
        txt.text = num.ToString();
    }

    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        // Color is a struct, so the copy is changed and then written back. Assigning
        // graphic.color.a directly would not compile.
        Color c = graphic.color;
        c.a = alpha;
        graphic.color = c;
    }

    public static void SetRGB(Graphic graphic, Color color)
    {
        // The current alpha overwrites the incoming one, so only the colour channels change. For
        // example, red (1,0,0,1) applied to a graphic at alpha 0.5 gives (1,0,0,0.5).
        color.a = graphic.color.a;
        graphic.color = color;
    }

    public static void SetRGB(Outline outline, Color color)
    {
        // The same rule holds for the outline's effect colour: its old alpha is kept.
        color.a = outline.effectColor.a;
        outline.effectColor = color;
    }

    public static void SetScale(Transform trans, float scale)
    {
        trans.localScale = new Vector3(scale, scale, scale);
    }

    public static void SetPosX(Transform trans, float x)
    {
        // localPosition returns a copy, so x is changed on that copy and the whole vector is
        // written back. SetPosY below works the same way.
        Vector3 pos = trans.localPosition;
        pos.x = x;
        trans.localPosition = pos;
    }

    public static void SetPosY(Transform trans, float y)
    {
        Vector3 pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    public static void SetRotZ(GameObject go, float z)
    {
        // Only the z Euler angle is replaced. The x and y angles are read back and kept.
        Vector3 angles = go.transform.localEulerAngles;
        angles.z = z;
        go.transform.localEulerAngles = angles;
    }
}
