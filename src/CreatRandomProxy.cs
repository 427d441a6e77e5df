/*
 * Fills a random level by carving random-length paths through free cells until at most delLink
 * cells are left. arrGrid marks cells as 1 when free and 0 when used, and gridList must always
 * hold exactly the free cells. Each path is a random walk over free neighbours and is given one
 * color. Every path cell goes to DrawList, and its two ends are added back to back to PuzzleList.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatRandomProxy
{
    private RefLevel curLevel;
    private List<IntXY> gridList = new List<IntXY>();
    private List<IntXY> searchList = new List<IntXY>();

    private int[][] arrGrid;

    private IntXY searchGrid;

    private int searchLength;

    private int curSizeX;
    private int curSizeY;

    public void CreatLevel(RefLevel _curLevel)
    {
        curLevel = _curLevel;

        curLevel.ColorList.Clear();
        curLevel.PuzzleList.Clear();
        curLevel.DrawList.Clear();

        List<IntXYZ> tempList = Singleton<ToolMgr>.Instance.GetDefaultColorList();

        // Maps a size to a row of the tables below. For example, a size of 5 gives index 0 and a
        // size of 25 gives index 4, so Size.x must be a multiple of 5 from 5 to 25.
        int lvIndex = curLevel.Size.x / 5 - 1;

        curSizeX = curLevel.Size.x;
        curSizeY = curLevel.Size.y;

        int[] colorMinArr = new int[] { 2, 2, 3, 3, 4 }; //颜色种类数量
        int[] colorMaxArr = new int[] { 3, 4, 5, 6, 7 };

        int[] pathMinArr = new int[] { 2, 2, 2, 2, 2 };//每条路径的长度
        int[] pathMaxArr = new int[] { 8, 12, 12, 12, 12 };

        int[] linkMinArr = new int[] { 0, 0, 0, 0, 0 };
        int[] linkMaxArr = new int[] { 5, 10, 15, 20, 25 };

        int colorCount = ToolMgr.RangeWithMax(colorMinArr[lvIndex], colorMaxArr[lvIndex]);

        // Each pick is removed from tempList, so the colors chosen for the level are distinct.
        for (int i = 0; i < colorCount; i++)
        {
            int index = ToolMgr.Range(0, tempList.Count);
            curLevel.ColorList.Add(tempList[index]);
            tempList.RemoveAt(index);
        }

        // Sets how many free cells may stay uncovered, because the loop below stops once
        // gridList.Count falls to delLink or lower.
        int delLink = ToolMgr.RangeWithMax(linkMinArr[lvIndex], linkMaxArr[lvIndex]);

        arrGrid = new int[curSizeX][];
        gridList.Clear();

        for (int x = 0; x < curSizeX; x++)
        {
            arrGrid[x] = new int[curSizeY];
            for (int y = 0; y < curSizeY; y++)
            {
                arrGrid[x][y] = 1;
                gridList.Add(new IntXY(x, y));
            }
        }

        while (gridList.Count > delLink)
        {
            int num = ToolMgr.Range(0, gridList.Count);
            var g = gridList[num];

            // A cell taken from gridList must still be free. Otherwise gridList and arrGrid have
            // fallen out of step, and generation stops.
            if (arrGrid[g.x][g.y] == 0)
            {
                Debug.LogError("error:" + g.x + "/" + g.y);
                return;
            }

            searchLength = ToolMgr.RangeWithMax(pathMinArr[lvIndex], pathMaxArr[lvIndex]);

            CreatOnePath(g);
        }
    }

    /// <summary>
    /// Marks the cell as used in both structures, which keeps the gridList and arrGrid invariant.
    /// </summary>
    private void AddOne(IntXY pos)
    {
        searchList.Add(pos);

        arrGrid[pos.x][pos.y] = 0;

        if (gridList.Remove(pos) == false)
        {
            Debug.LogError("remove fail:" + pos.x + "/" + pos.y);
        }
    }

    /// <summary>
    /// Grows the path until CheckPath sets searchGrid to null. A path has one color index, which
    /// other paths may share. A single-cell path adds one PuzzleList entry, because i == 0 is also
    /// the last index.
    /// </summary>
    private void CreatOnePath(IntXY curGrid)
    {
        searchList.Clear();

        searchGrid = curGrid;

        while (searchGrid != null)
        {
            AddOne(searchGrid);
            CheckPath(searchGrid);
        }

        int colorIndex = ToolMgr.Range(0, curLevel.ColorList.Count);

        int count = searchList.Count;
        for (int i = 0; i < count; i++)
        {
            var s = searchList[i];
            curLevel.DrawList.Add(new IntXYZ(s.x, s.y, colorIndex));

            if (i == 0 || i == count - 1)
            {
                curLevel.PuzzleList.Add(new PuzzleXY(s.x, s.y, count, colorIndex));
            }
        }
    }

    private void CheckPath(IntXY curGrid)
    {
        var tempList = GetCanMoveList(curGrid);

        // Stops when there is no free neighbour or the target length has been reached. The cell
        // just added is already counted, so a path never exceeds searchLength.
        if (tempList.Count == 0 || searchList.Count >= searchLength)
        {
            searchGrid = null;
            return;
        }
        var tempSearch = tempList[ToolMgr.Range(0, tempList.Count)];

        // Reuses the IntXY instance stored in gridList so that the Remove in AddOne matches it
        // even if equality is by reference.
        searchGrid = null;

        for (int i = 0; i < gridList.Count; i++)
        {
            if (gridList[i].x == tempSearch.x && gridList[i].y == tempSearch.y)
            {
                searchGrid = gridList[i];
                break;
            }
        }

        if (searchGrid == null)
        {
            Debug.LogError("search is null:" + tempSearch.x + "/" + tempSearch.y);
        }
    }

    /// <summary>
    /// Returns free, in-bounds orthogonal neighbours, in the order -x, +x, -y, +y.
    /// </summary>
    private List<IntXY> GetCanMoveList(IntXY curGrid)
    {
        int curX = curGrid.x;
        int curY = curGrid.y;

        int maxX = curSizeX - 1;
        int maxY = curSizeY - 1;

        List<IntXY> tempList = new List<IntXY>();

        if (curX != 0)
        {
            if (arrGrid[curX - 1][curY] == 1)
            {
                tempList.Add(new IntXY(curX - 1, curY));
            }
        }
        if (curX != maxX)
        {
            if (arrGrid[curX + 1][curY] == 1)
            {
                tempList.Add(new IntXY(curX + 1, curY));
            }
        }
        if (curY != 0)
        {
            if (arrGrid[curX][curY - 1] == 1)
            {
                tempList.Add(new IntXY(curX, curY - 1));
            }
        }
        if (curY != maxY)
        {
            if (arrGrid[curX][curY + 1] == 1)
            {
                tempList.Add(new IntXY(curX, curY + 1));
            }
        }
        return tempList;
    }
}
