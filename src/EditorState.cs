/*
 * Editor tool modes; Max comes after the last real mode, Picker.
 */
using UnityEngine;

public enum EditorState
{
    Draw = 0,
    Brush,
    Clear,
    Move,
    Bucket,
    Picker,
    Max,
}
