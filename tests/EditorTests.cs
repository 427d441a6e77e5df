/*
 * Drives the level editor through host commands and checks its cells, its palette and the files it
 * writes to the editor folder. A line is drawn as a click on its first cell, an enter on each next
 * cell, then up. Each test opens the editor from MainWindow with both size sliders at 0, which
 * these tests treat as a 5 by 5 grid: the saved level's Size.x is 5 and the reloaded X label reads
 * X:5. Saved text files are read back with ToolMgr.GetModLevel into a RefLevel.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Editor cells are named column_row, so 4_3 is x 4, y 3.
    /// </summary>
    const string Cells = "DrawWindow/imgBg/cvsgrid/cvsbg/";
    /// <summary>
    /// Palette swatches are clones; [n] picks the n-th of them.
    /// </summary>
    const string Palette = "DrawWindow/cvsLeft/cvscolor/colorGrid(Clone)";

    static void OpenEditor()
    {
        Game.Home();
        Game.Run("click MainWindow/btnDraw", "slide DrawWindow/cvsright/sldX 0", "slide DrawWindow/cvsright/sldY 0");
    }

    /// <summary>
    /// colorIndex is the cell's palette index, -1 for an empty cell.
    /// </summary>
    static int ColorAt(int x, int y)
    {
        return Game.Get<GridProxy>(Cells + x + "_" + y).colorIndex;
    }

    /// <summary>Colour 0 on (0,0)-(2,0), palette colour 3 on (4,4),(4,3),(3,3).</summary>
    static void DrawTwoLines()
    {
        // The first line uses palette colour 0, selected at the start; clicking swatch 3 switches
        // colour before the second line.
        Game.Run("click " + Cells + "0_0", "enter " + Cells + "1_0", "enter " + Cells + "2_0", "up",
            "click " + Palette + "[3]", "click " + Cells + "4_4", "enter " + Cells + "4_3", "enter " + Cells + "3_3", "up");
    }

    [Fact]
    public void DrawSaveClearAndLoadBack()
    {
        OpenEditor();
        DrawTwoLines();
        // The level name field and the file dialog name are both set; the files must come out as
        // Lines.png and Lines.txt, and the 1 s wait gives the save time.
        Game.Run("type DrawWindow/cvsright/iptName Lines", "click DrawWindow/btncreat", "type DrawWindow/fileui/iptName Lines", "click DrawWindow/fileui/btnSure", "wait 1");
        string folder = LocalAssetMgr.Instance.EditorFilePath;
        Assert.True(File.Exists(Path.Combine(folder, "Lines.png")));
        RefLevel level = ToolMgr.Instance.GetModLevel(File.ReadAllText(Path.Combine(folder, "Lines.txt")));
        Assert.Equal("Lines", level.Name);
        Assert.Equal(5, level.Size.x);
        // Only the two colours used are written, each as R,G,B plus its palette index: 231,76,60
        // for index 0 and 46,204,113 for index 3.
        Assert.Equal(new[] { "231,76,60,0", "46,204,113,3" }, level.ColorList.Select(c => c.x + "," + c.y + "," + c.z + "," + c.index));
        Assert.Equal(6, level.DrawList.Count);
        // The DrawList z is an index into ColorList; the second line's cells (4,4), (4,3) and
        // (3,3) are the only ones with x+y of 6 or more.
        Assert.Equal(3, level.DrawList.Count(c => level.ColorList[c.z].index == 3 && c.x + c.y >= 6));
        int covered = 0;
        // PuzzleList holds each line's two ends next to each other, both with the line's length
        // and colour; adding one length per pair gives 6, all drawn cells.
        for (int i = 0; i < level.PuzzleList.Count; i += 2)
        {
            Assert.Equal(level.PuzzleList[i].num, level.PuzzleList[i + 1].num);
            Assert.Equal(level.PuzzleList[i].colorIndex, level.PuzzleList[i + 1].colorIndex);
            covered += level.PuzzleList[i].num;
        }
        Assert.Equal(6, covered);

        // After clearing, loading Lines back must restore both lines, leave undrawn cells at -1
        // and set the width back to 5.
        Game.Run("click DrawWindow/btnClearAll");
        Assert.Equal(-1, ColorAt(4, 4));
        Game.Run("click DrawWindow/btnLoad", "type DrawWindow/fileui/iptName Lines", "click DrawWindow/fileui/btnSure");
        Assert.Equal(0, ColorAt(1, 0));
        Assert.Equal(3, ColorAt(3, 3));
        Assert.Equal(-1, ColorAt(1, 1));
        Assert.Equal("X:5", Game.Text("DrawWindow/cvsright/txtX"));
    }

    [Fact]
    public void SavedLevelPlaysFromTheModList()
    {
        OpenEditor();
        DrawTwoLines();
        Game.Run("click DrawWindow/btncreat", "type DrawWindow/fileui/iptName ModLines", "click DrawWindow/fileui/btnSure", "wait 1", "click DrawWindow/btnback",
            "click MainWindow/btnNormal", "click SelectLevelWindow/btnBack", "click MainWindow/btnMod");
        // the Mod list is its own, not the Normal list seen before
        Assert.Equal(16, RefLevel.GetTargetList(LevelType.Normal).Count);
        // Mod list swatches follow the order of arrFileInfo, so the saved file's index there picks
        // its swatch.
        int index = System.Array.FindIndex(BattleMgr.Instance.arrFileInfo, f => f.Name == "ModLines.txt");
        Game.Run("click SelectLevelWindow/imgPuzzle/cvsPuzzle/puzzleGrid(Clone)[" + index + "]", "wait 0.6");
        RefLevel level = BattleMgr.Instance.curLevel;
        Assert.Equal(LevelType.Mod, level.LevelType);
        // z is an index into the saved level's ColorList, whose entry 1 is palette colour 3, so
        // the second line is given colour 1 here.
        Game.Solve(new List<List<IntXYZ>>
        {
            new List<IntXYZ> { new IntXYZ(0, 0, 0), new IntXYZ(1, 0, 0), new IntXYZ(2, 0, 0) },
            new List<IntXYZ> { new IntXYZ(4, 4, 1), new IntXYZ(4, 3, 1), new IntXYZ(3, 3, 1) },
        });
        Game.Run("wait 1");
        Assert.NotNull(Host.Find("BattleWindow/resultui"));
        // A solved mod level keeps its 3 stars in PlayerPrefs under its ID, as a normal level
        // does.
        Assert.Equal(3, PlayerPrefs.GetInt(level.ID, 0));
    }

    [Fact]
    public void PngImportsToCellsAndColours()
    {
        OpenEditor();
        Texture2D texture = new Texture2D(6, 5);
        Color[] pixels = new Color[30];
        // SetPixels fills rows from the bottom, so pixel i is x = i % 6, y = i / 6: column 5 is
        // transparent, rows 0 and 1 (i below 12) are blue and the rest red.
        for (int i = 0; i < 30; i++)
            pixels[i] = i % 6 == 5 ? new Color(0, 0, 0, 0) : i < 12 ? new Color(0, 0, 1) : new Color(1, 0, 0);
        texture.SetPixels(pixels);
        Directory.CreateDirectory(LocalAssetMgr.Instance.EditorFilePath);
        File.WriteAllBytes(Path.Combine(LocalAssetMgr.Instance.EditorFilePath, "flag.png"), texture.EncodeToPNG());
        Game.Run("click DrawWindow/btnLoadPng");
        // The file list is read from the show output: the line whose text is flag gives its
        // entry's path, cut before /txtFileName, and clicking that entry selects the file.
        string entry = Game.Run("show DrawWindow/fileui/cvsFile").Split('\n').First(l => l.Contains("text=\"flag\""));
        Game.Run("click " + entry.Substring(0, entry.IndexOf("/txtFileName")), "click DrawWindow/fileui/btnSure");
        // The width follows the image, 6; blue, found at (0,0), becomes palette entry 0 and red
        // entry 1, and transparent pixels leave cells empty.
        Assert.Equal("X:6", Game.Text("DrawWindow/cvsright/txtX"));
        Assert.Equal(0, ColorAt(0, 0));
        Assert.Equal(1, ColorAt(4, 4));
        Assert.Equal(-1, ColorAt(5, 2));
        Assert.Equal(new Color(1, 0, 0), Game.Get<GridProxy>(Cells + "4_4").imgColor.color);
        Assert.Equal(new Color(0, 0, 1), Game.Get<Image>(Palette + "[0]").color);
    }

    [Fact]
    public void ColourPanelRgbInputChangesThePaletteColour()
    {
        OpenEditor();
        // Paints (0,0) with colour 0, then sets R, G and B in the colour panel; Sure must change
        // palette entry 0 and the painted cell, and close the panel.
        Game.Run("click " + Cells + "0_0", "up", "click DrawWindow/cvsLeft/imgSelectColor",
            "type DrawWindow/colorpanel/iptR 10", "type DrawWindow/colorpanel/iptG 20", "type DrawWindow/colorpanel/iptB 30",
            "click DrawWindow/colorpanel/btnSure");
        IntXYZ color = DrawWindow.Instance.colorList[0];
        Assert.Equal(new[] { 10, 20, 30 }, new[] { color.x, color.y, color.z });
        Assert.Equal(ToolMgr.GetColor(10, 20, 30), Game.Get<Image>(Palette + "[0]").color);
        Assert.Equal(ToolMgr.GetColor(10, 20, 30), Game.Get<GridProxy>(Cells + "0_0").imgColor.color);
        Assert.Null(Host.Find("DrawWindow/colorpanel"));
    }

    [Fact]
    public void BucketFillsOnlyConnectedCellsMoveStopsAtTheEdgePickerSelectsTheColour()
    {
        OpenEditor();
        DrawTwoLines();
        // Paints (0,4) with colour 0, a cell of the first line's colour that does not touch it.
        Game.Run("click " + Palette + "[0]", "click " + Cells + "0_4", "up");
        // Key G picks the bucket: filling from (1,0) with colour 5 must recolour the whole
        // connected first line but not (0,4), the second line or the empty cells.
        Game.Run("key G", "click " + Palette + "[5]", "click " + Cells + "1_0", "up");
        Assert.Equal(5, ColorAt(0, 0));
        Assert.Equal(5, ColorAt(2, 0));
        Assert.Equal(0, ColorAt(0, 4));
        Assert.Equal(3, ColorAt(4, 4));
        Assert.Equal(-1, ColorAt(1, 1));

        // Key B is the brush: it draws (1,1)-(2,1). Key V then drags the drawing from (1,1) toward
        // (4,4); an offset of (3,3) would put (2,1) at (5,4), off the grid, so the move stops at
        // (2,3) and the cells land on (3,4) and (4,4).
        Game.Run("click DrawWindow/btnClearAll", "key B", "click " + Cells + "1_1", "enter " + Cells + "2_1", "up");
        Game.Run("key V", "click " + Cells + "1_1", "enter " + Cells + "4_4", "up");
        Assert.Equal(5, ColorAt(3, 4));
        Assert.Equal(5, ColorAt(4, 4));
        Assert.Equal(-1, ColorAt(1, 1));

        Game.Run("key B", "click " + Palette + "[3]", "click " + Cells + "0_0", "up", "click " + Palette + "[6]",
            "key I", "click " + Cells + "0_0", "key B", "click " + Cells + "2_0", "up");
        Assert.Equal(3, ColorAt(2, 0));
    }

    [Fact]
    public void LoadingAPngThatIsNotThereLogsAnErrorAndChangesNothing()
    {
        OpenEditor();
        // Paints (1,1) first, so after the failed load the test can see that the grid was left as
        // it was.
        Game.Run("click " + Cells + "1_1", "up", "click DrawWindow/btnLoadPng");
        string log = Game.Run("type DrawWindow/fileui/iptName nothere", "click DrawWindow/fileui/btnSure");
        Assert.Contains("Error: no file:", log);
        Assert.Equal(0, ColorAt(1, 1));
    }
}
