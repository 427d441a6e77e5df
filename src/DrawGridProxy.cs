/*
 * Swaps the mouse cursor while the pointer is over the draw grid. Awake loads one texture per
 * editor state. On enter, the texture for the draw window's current editorState is applied. On
 * exit, the cursor is reset to the default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// DrawWindow 网格的抽象脚本
/// </summary>
public class DrawGridProxy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private List<Texture2D>cursorTextureList;
    Vector2 hotSpot = new Vector3(11.25f, 41.25f);
    CursorMode cursorMode;
    bool inPos;
    private void Awake()
    {
        cursorTextureList = new List<Texture2D>();
        // Textures are loaded from Atlas/Cursor, named after each EditorState value below Max, so
        // list index i matches state value i.
        for (int i = 0; i < (int)EditorState.Max; i++)
        {
            cursorTextureList.Add(Resources.Load("Atlas/Cursor/"+(EditorState)i) as Texture2D);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        inPos = true;
        Cursor.SetCursor(cursorTextureList[(int)BaseWindowWrapper<DrawWindow>.Instance.editorState],hotSpot, cursorMode);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        inPos = false;
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
    }

    /// <summary>
    /// Reapplies the cursor after the editor state changes, but only while the pointer is inside,
    /// so the default cursor set on exit stays.
    /// </summary>
    public void TrySetCursor()
    {
        if (inPos)
        {
            Cursor.SetCursor(cursorTextureList[(int) BaseWindowWrapper<DrawWindow>.Instance.editorState], hotSpot,
                cursorMode);
        }
    }
}
