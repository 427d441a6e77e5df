/*
 * Four directions, plus None, which is zero and so the default.
 */
using UnityEngine;

public enum Face
{
    None = 0,
    Right,
    Left,
    Up,
    Down,
}
