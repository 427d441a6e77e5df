/*
 * Builds a fixed pool of 32 colour buttons under the given transform once, then SetData fills them
 * in list order and hides the rest. Each button keeps its slot index and, when clicked, plays a
 * sound and sends that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSelectProxy
{
    /// <summary>
    /// Pool size, so SetData never shows more than 32 colours.
    /// </summary>
    const int maxColor = 32;
    GameObject go;
    GameObject colorGridPrefab;

    public List<ColorSelectGrid> colorSelectList = new List<ColorSelectGrid>();

    public ColorSelectProxy(Transform transform)
    {
        go = transform.gameObject;
        colorGridPrefab = LocalAssetMgr.Instance.Load_Prefab("colorGrid");
        colorSelectList.Clear();
        // The loop counter becomes the slot index, so a click reports the colour's position in the
        // latest SetData list.
        for (int index = 0; index < maxColor; ++index)
        {
            GameObject colorGridObj = UnityEngine.Object.Instantiate(colorGridPrefab);
            colorGridObj.transform.SetParent(transform);
            ColorSelectGrid colorGrid = new ColorSelectGrid(colorGridObj.transform, index);
            this.colorSelectList.Add(colorGrid);
        }
    }

    public void SetData(List<IntXYZ> list)
    {
        // Extra colours are only logged and then dropped. For example, 40 colours fill all 32
        // slots and skip 8.
        if (list.Count > colorSelectList.Count)
        {
            Debug.LogError("颜色太多:" + list.Count);
        }

        int cnt = Mathf.Min(list.Count, this.colorSelectList.Count);
        for (var i = 0; i < cnt; ++i)
        {
            this.colorSelectList[i].SetColor(list[i]);
        }
        // With 5 colours, slots 5 to 31 are hidden, so colours left from an earlier call
        // disappear.
        for(var i = cnt; i < this.colorSelectList.Count; ++i)
        {
            this.colorSelectList[i].ClearColor();
        }
    }

    public void InitMsg()
    {
    }

    public void ClearMsg()
    {
    }
}

public class ColorSelectGrid
{
    public GameObject go;
    Button btnColor;
    Image imgColor;
    int index;

    public ColorSelectGrid(Transform transform, int _index)
    {
        go = transform.gameObject;
        index = _index;
        btnColor = go.GetComponent<Button>();
        imgColor = go.GetComponent<Image>();

        btnColor.onClick.AddListener(OnColorClick);
    }

    private void OnColorClick()
    {
        SoundManager.Instance.PlaySound("click");
        // Sends the slot index, not the colour value.
        Send.SendMsg(SendType.ColorSelect, new object[] { this.index, true });
    }

    public void SetColor(IntXYZ color)
    {
        go.SetActive(true);
        this.imgColor.color = ToolMgr.GetColor(color);
    }

    public void ClearColor()
    {
        go.SetActive(false);
    }
}
