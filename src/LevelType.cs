/*
 * Level categories; SelectLevelWindow picks its grid layout and level list from these.
 */
using UnityEngine;

public enum LevelType
{
    Normal,
    Jigsaw,
    Random,
    Mod,
    Challenge,
}
