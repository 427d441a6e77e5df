/*
 * Level solve state; with Unknow, SelectLevelWindow shows ??? instead of the name.
 */
using UnityEngine;

public enum PuzzleState
{
    Solve,
    Unknow,
}
