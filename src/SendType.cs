/*
 * Message IDs for Send. The first four have fixed values, and the rest count up from 5.
 */
using UnityEngine;

public enum SendType
{
    //界面
    TimeUpdate = 1,
    EnterGrid = 2,
    ClickGrid = 3,
    ColorSelect = 4,
    EnterLevelGird,
    ExitLevelGird,
	PuzzleSuccess,
	ColorPanelSelect,
    FileSelect,
    FileSure,
    LangChange,
    OpenGrid,
    CancelLink,
    LinkSuccess,
}
