/*
 * Drives the game as the player does, through the host's own command handling. The game, its
 * singletons and the scene are process-wide: it is started once, with a temporary
 * persistentDataPath, and each test goes back to MainWindow first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public const string Cells = "BattleWindow/imgBg/cvsgrid/cvsbg/";
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "numberlink-" + Guid.NewGuid().ToString("N"));
    static readonly StringWriter output = new StringWriter();
    static bool started;

    /// <summary>Starts the game on first use, then closes what is open and opens MainWindow.</summary>
    public static void Home()
    {
        if (!started)
        {
            started = true;
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            Host.Out = output;
            Host.Start();
            Run("wait 1");
        }
        WindowMgr.Instance.CloseWindow<BattleWindow>();
        WindowMgr.Instance.CloseWindow<SelectLevelWindow>();
        WindowMgr.Instance.CloseWindow<DrawWindow>();
        WindowMgr.Instance.CloseWindow<SureWindow>();
        WindowMgr.Instance.OpenWindow<MainWindow>();
        Run("wait 0.1");
    }

    /// <summary>Runs host commands; returns what was printed since the last Run.</summary>
    public static string Run(params string[] lines)
    {
        foreach (string line in lines) Host.Run(line);
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    public static string Text(string path)
    {
        return Host.Find(path).GetComponent<Text>().text;
    }

    public static T Get<T>(string path)
    {
        return Host.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// The level's paths: each PuzzleList pair (or lone entry of 1) takes the next cells of DrawList,
    /// as the level tables and the random generator write them.
    /// </summary>
    public static List<List<IntXYZ>> Paths(RefLevel level)
    {
        List<List<IntXYZ>> paths = new List<List<IntXYZ>>();
        int cell = 0;
        for (int i = 0; i < level.PuzzleList.Count; i++)
        {
            int num = level.PuzzleList[i].num;
            paths.Add(level.DrawList.GetRange(cell, num));
            cell += num;
            if (num > 1) i++;
        }
        return paths;
    }

    /// <summary>The commands that drag the pointer along one path.</summary>
    public static List<string> Drag(List<IntXYZ> path)
    {
        List<string> lines = new List<string>();
        for (int i = 0; i < path.Count; i++)
            lines.Add((i == 0 ? "click " : "enter ") + Cells + path[i].x + "_" + path[i].y);
        lines.Add("up");
        return lines;
    }

    /// <summary>Drags every path whose ends are shown, again and again, until all are linked.</summary>
    public static void Solve(RefLevel level)
    {
        Solve(Paths(level).FindAll(p => p.Count > 1));
    }

    public static void Solve(List<List<IntXYZ>> paths)
    {
        for (int pass = 0; pass < paths.Count; pass++)
            foreach (List<IntXYZ> path in paths)
                if (!Linked(path)) Run(Drag(path).ToArray());
    }

    public static bool Linked(List<IntXYZ> path)
    {
        return BattleMgr.Instance.dicOpenRecord[path[0].x + "_" + path[0].y];
    }

    /// <summary>A fresh game: the host in a process of its own, fed these commands.</summary>
    public static string RunHostProcess(string dataPath, IEnumerable<string> lines)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
        using (Process process = Process.Start(info))
        {
            foreach (string line in lines) process.StandardInput.WriteLine(line);
            process.StandardInput.Close();
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }
    }
}
