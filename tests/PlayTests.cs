/*
 * Plays levels as a player would, through host commands: paging the Normal list, solving normal,
 * random and challenge levels, and checking the stars, times and counts kept in PlayerPrefs,
 * including, across two host processes, that a solve survives a restart. Other tests call
 * BattleMgr directly with the hand-written Probe level to check hint order and the link rules, or
 * build random levels to check that their PuzzleList and DrawList fit together. Paths come from
 * Game.Paths and are dragged with Game.Drag or Game.Solve.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// List entries are clones; [n] picks the n-th entry on the page shown.
    /// </summary>
    const string Puzzle = "SelectLevelWindow/imgPuzzle/cvsPuzzle/puzzleGrid(Clone)";

    // 5x5: A (colour 0, 4 cells), B (colour 1, 2), C (colour 0, 3), D (colour 1, 3); the rest drawn, unnumbered.
    const string Probe = "t1\tProbe\tno one\t5;5\t215;215;215\t231,76,60,0;46,204,113,3\t" +
        "0,0,4,0;3,0,4,0;4,4,2,1;4,3,2,1;0,2,3,0;2,2,3,0;2,4,3,1;0,4,3,1\t" +
        "0,0,0;1,0,0;2,0,0;3,0,0;4,4,1;4,3,1;0,2,0;1,2,0;2,2,0;2,4,1;1,4,1;0,4,1;4,0,0;0,1,0;1,1,0;2,1,0;3,1,0;4,1,0;3,2,0;4,2,0;0,3,0;1,3,0;2,3,0;3,3,0;3,4,0\tMod\t0";

    [Fact]
    public void SelectListPagesLeftAndRight()
    {
        Game.Home();
        Game.Run("click MainWindow/btnNormal");
        // The Normal list has two pages: the first has no left button, and the second holds a
        // single entry and no right button.
        Assert.Equal("1/2", Game.Text("SelectLevelWindow/txtPage"));
        Assert.Null(Host.Find("SelectLevelWindow/btnLeft"));
        Game.Run("click SelectLevelWindow/btnRight");
        Assert.Equal("2/2", Game.Text("SelectLevelWindow/txtPage"));
        Assert.Contains(Puzzle + "[0]/", Game.Run("show SelectLevelWindow/imgPuzzle"));
        Assert.DoesNotContain(Puzzle + "[1]", Game.Run("show SelectLevelWindow/imgPuzzle"));
        Assert.Null(Host.Find("SelectLevelWindow/btnRight"));
        Game.Run("click SelectLevelWindow/btnLeft", "click SelectLevelWindow/btnBack");
        Assert.True(MainWindow.Instance.hasOpen);
    }

    [Fact]
    public void SolvingANormalLevelShowsTheResultKeepsItsStarsAndGoesOn()
    {
        Game.Home();
        Game.Run("click MainWindow/btnNormal", "click " + Puzzle + "[0]", "wait 0.5");
        RefLevel level = BattleMgr.Instance.curLevel;
        Assert.Equal("1", level.ID);
        // Level 1 must open with a teaching image set.
        Assert.NotNull(Game.Get<UnityEngine.UI.Image>("BattleWindow/cvsTeach/imgTeach").sprite);
        Game.Solve(level);
        Game.Run("wait 1");
        // A third star must be shown, with the 3 stars saved under the level ID and a time above 0
        // under the ID plus time.
        Assert.NotNull(Host.Find("BattleWindow/resultui/cvsStar/imgStarBg2/imgStar"));
        Assert.Equal(3, PlayerPrefs.GetInt("1", 0));
        Assert.True(PlayerPrefs.GetFloat("1time", 0) > 0);
        // Clicking the result goes on to level 2; going back returns to page 1, where level 1 now
        // shows a best time.
        Game.Run("click BattleWindow/resultui", "wait 0.1");
        Assert.Equal("2", BattleMgr.Instance.curLevel.ID);
        Game.Run("click BattleWindow/btnBack");
        Assert.Equal("1/2", Game.Text("SelectLevelWindow/txtPage"));
        Assert.Contains(Puzzle + "[0]/cvsNormal/txtBestTime", Game.Run("show " + Puzzle + "[0]"));
    }

    [Fact]
    public void SolvedLevelStaysSolvedAfterARestart()
    {
        // Both host processes get this folder, so the second starts from what the first saved.
        string dataPath = Path.Combine(Game.DataPath, "restart");
        List<string> lines = new List<string> { "wait 1", "click MainWindow/btnNormal", "click " + Puzzle + "[0]", "wait 0.5" };
        // Level 1 is read from the second line of the level table, and all its paths are dragged
        // in order, so the first process solves it without any checks in between.
        RefLevel level = ToolMgr.Instance.GetModLevel(File.ReadLines(Path.Combine(System.AppContext.BaseDirectory, "Resources/Data/RefLevel.txt")).ElementAt(1));
        foreach (List<IntXYZ> path in Game.Paths(level)) lines.AddRange(Game.Drag(path));
        Game.RunHostProcess(dataPath, lines);
        string shown = Game.RunHostProcess(dataPath, new[] { "wait 1", "click MainWindow/btnNormal", "show " + Puzzle + "[0]" });
        Assert.Contains(Puzzle + "[0]/cvsNormal/cvsStar/imgStarBg2/imgStar", shown);
        // Nothing is solved in the second process, so the star and the time can only come from the
        // first one's saves.
        Assert.Contains("txtBestTime (0, 0) text=\"00:0", shown);
    }

    [Fact]
    public void RandomLevelIsGeneratedAndStarted()
    {
        Game.Home();
        Game.Run("click MainWindow/btnRandom");
        // The fifth random entry is the 25x25 one; entry 0 starts a 5 by 5 level with ID random5.
        Assert.Equal("25x25 Random", Game.Text("SelectLevelWindow/imgRandom/cvsRandom/randomGrid(Clone)[4]/txtTitle"));
        Game.Run("click SelectLevelWindow/imgRandom/cvsRandom/randomGrid(Clone)[0]", "wait 0.5");
        RefLevel level = BattleMgr.Instance.curLevel;
        Assert.True(BattleWindow.Instance.hasOpen);
        Assert.Equal("random5", level.ID);
        Assert.True(level.DrawList.Count >= 20);
        Assert.Contains("Best Time:", Game.Text("BattleWindow/txtBestTime"));
        // best time is kept in whole seconds: take at least one
        Game.Run("wait 1.2");
        Game.Solve(level);
        Game.Run("wait 1");
        // Play count and best time are kept under the level ID plus playcount and besttime.
        Assert.Equal(1, PlayerPrefs.GetInt("random5playcount", 0));
        Assert.True(PlayerPrefs.GetInt("random5besttime", 0) > 0);
        string before = string.Join(";", level.DrawList.Select(c => c.x + "," + c.y));
        // Replay generates the level again, so the DrawList positions must change, and the result
        // panel must be gone.
        Game.Run("click BattleWindow/resultui/btnReplay", "wait 0.1");
        Assert.NotEqual(before, string.Join(";", level.DrawList.Select(c => c.x + "," + c.y)));
        Assert.Null(Host.Find("BattleWindow/resultui"));
    }

    [Fact]
    public void ChallengeLinkScores()
    {
        Game.Home();
        Game.Run("click MainWindow/btnChallenge", "click " + Puzzle + "[0]", "wait 0.5");
        RefLevel level = BattleMgr.Instance.curLevel;
        Assert.Equal(LevelType.Challenge, level.LevelType);
        // Drags paths only until the first one links, so exactly one link is scored: 10 points and
        // a hit count of 1.
        foreach (List<IntXYZ> path in Game.Paths(level).Where(p => p.Count > 1))
        {
            Game.Run(Game.Drag(path).ToArray());
            if (Game.Linked(path)) break;
        }
        Game.Run("wait 0.6");
        Assert.Equal("This Score:10", Game.Text("BattleWindow/cvsChallenge/txtThisScore"));
        Assert.Equal("Hit x 1", Game.Text("BattleWindow/cvsChallenge/txtHit"));
    }

    [Fact]
    public void GeneratedRandomLevelsArePlayable()
    {
        // Sizes 5, 10, 15, 20 and 25, with the second RandomLevelInfo argument running 0 to 4
        // alongside.
        for (int size = 5; size <= 25; size += 5)
        {
            RefLevel level = new RandomLevelInfo(size, size / 5 - 1).data;
            new CreatRandomProxy().CreatLevel(level);
            // At most size cells may be left undrawn, and no cell may be drawn twice; x*100+y is
            // unique while x and y stay below 100.
            Assert.True(level.DrawList.Count >= size * size - size);
            Assert.Equal(level.DrawList.Count, level.DrawList.Select(c => c.x * 100 + c.y).Distinct().Count());
            int entries = 0;
            // Walks PuzzleList alongside the paths: each path starts at its head entry with that
            // entry's length and colour, moves one cell at a time, and, when longer than one cell,
            // ends at the entry after the head.
            foreach (List<IntXYZ> path in Game.Paths(level))
            {
                PuzzleXY head = level.PuzzleList[entries];
                Assert.Equal(path.Count, head.num);
                Assert.True(path.All(c => c.z == head.colorIndex));
                Assert.Equal(head.x * 100 + head.y, path[0].x * 100 + path[0].y);
                for (int i = 1; i < path.Count; i++)
                    Assert.Equal(1, Mathf.Abs(path[i].x - path[i - 1].x) + Mathf.Abs(path[i].y - path[i - 1].y));
                entries += path.Count > 1 ? 2 : 1;
                if (path.Count > 1)
                {
                    PuzzleXY tail = level.PuzzleList[entries - 1];
                    Assert.Equal(tail.x * 100 + tail.y, path[path.Count - 1].x * 100 + path[path.Count - 1].y);
                }
            }
            // Every PuzzleList entry must be used by some path.
            Assert.Equal(level.PuzzleList.Count, entries);
        }
    }

    [Fact]
    public void HintsOpenTheSmallestNumberFirstThenTheNearestToTheLastLink()
    {
        Game.Home();
        List<string> opened = new List<string>();
        // Records the cell each OpenGrid message reveals, by its key's first cell.
        BroadcastCallBack onOpen = objs => { UnknowKey k = (UnknowKey)objs[0]; opened.Add(k.x1 + "," + k.y1); };
        Send.RegisterMsg(SendType.OpenGrid, onOpen);
        // In Probe, after the size come the colours, the numbered ends as x,y,length,colour and
        // the drawn cells as x,y,colour in path order.
        BattleMgr.Instance.StartBattle(ToolMgr.Instance.GetModLevel(Probe));
        // TryOpen on B's two ends, with the handler registered only around this call.
        BattleMgr.Instance.TryOpen(4, 4, 4, 3);
        Send.UnregisterMsg(SendType.OpenGrid, onOpen);
        // B (num 2) first; then C, nearest to (4,3) and first of the tie with D; then the smallest left, D.
        Assert.Equal(new[] { "4,4", "0,2", "2,4" }, opened);
    }

    [Fact]
    public void LinksRefuseAnotherColourAWrongLengthAndCuttingBackCountsACancel()
    {
        Game.Home();
        BattleMgr.Instance.StartBattle(ToolMgr.Instance.GetModLevel(Probe));
        // The waits let the battle start and the link settle; B is linked first and stays out of
        // the later drags.
        Game.Run("wait 0.6", "click " + Game.Cells + "4_4", "enter " + Game.Cells + "4_3", "up", "wait 0.6");
        Assert.True(BattleMgr.Instance.dicOpenRecord["4_4"]);
        // another colour: C's end into D's end
        Game.Run("click " + Game.Cells + "0_2", "enter " + Game.Cells + "0_3", "enter " + Game.Cells + "0_4", "up");
        Assert.False(BattleMgr.Instance.dicOpenRecord["0_4"]);
        // wrong length: C's ends joined over four cells
        Game.Run("click " + Game.Cells + "0_2", "enter " + Game.Cells + "0_3", "enter " + Game.Cells + "1_3", "enter " + Game.Cells + "2_2", "up");
        Assert.False(BattleMgr.Instance.dicOpenRecord["2_2"]);
        // the unfinished line stays: going back over it to its start, then the right way
        Game.Run("click " + Game.Cells + "0_2", "enter " + Game.Cells + "0_3", "enter " + Game.Cells + "0_2", "enter " + Game.Cells + "1_2", "enter " + Game.Cells + "2_2", "up");
        Assert.True(BattleMgr.Instance.dicOpenRecord["2_2"]);
        // Joining C after going back over its own unfinished line counts no cancel.
        Assert.StartsWith("Cancel Count 0/", Game.Text("BattleWindow/txtLimitCancel"));
        // Dragging again from the linked C end over its line counts one cancel.
        Game.Run("click " + Game.Cells + "0_2", "enter " + Game.Cells + "1_2", "up");
        Assert.StartsWith("Cancel Count 1/", Game.Text("BattleWindow/txtLimitCancel"));
    }

    [Fact]
    public void NextBattlePastTheLastLevelReturnsToTheList()
    {
        Game.Home();
        Game.Run("click MainWindow/btnNormal");
        WindowMgr.Instance.CloseWindow<SelectLevelWindow>();
        // Level 16 is the last of the 16 Normal levels, so NextBattle must close the battle and
        // reopen the list on page 2/2, where that level is.
        BattleMgr.Instance.StartBattle(RefLevel.GetRef("16"));
        BattleMgr.Instance.NextBattle();
        Assert.False(BattleWindow.Instance.hasOpen);
        Assert.True(SelectLevelWindow.Instance.hasOpen);
        Assert.Equal("2/2", Game.Text("SelectLevelWindow/txtPage"));
    }
}
