using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine stand-in, empty prefs and a cleared profile.</summary>
public abstract class GameTest
{
    protected static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId, "PlayerPrefs.json");

    protected Session game;

    protected GameTest()
    {
        if (File.Exists(prefs)) File.Delete(prefs);
    }

    /// <summary>Starts the game at a scene (name or build index) and plays the commands.</summary>
    protected Session Start(string scene = "0", bool debug = false, params string[] commands)
    {
        UnityEngine.EngineDriver.Reset(prefs);
        Profile.ClearProfile();
        game = new Session(scene, debug, prefs);
        game.Play(commands);
        return game;
    }

    /// <summary>The next run of the program: a new process on the same prefs, playing the commands; what it printed.</summary>
    protected static string[] NextRun(string scene, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Host"), scene)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["PLAYER_PREFS"] = prefs;
        using Process p = Process.Start(start);
        foreach (string c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.WriteLine("quit");
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>The engine started again in this process (prefs kept; the scripts' static state is not reset).</summary>
    protected Session Restart(string scene = "0")
    {
        game = new Session(scene, false, prefs);
        return game;
    }

    /// <summary>Whether a screen line (as look prints it) starts so.</summary>
    protected static bool OnScreen(string start) { return Session.Screen().Any(l => l.StartsWith(start)); }

    protected bool Printed(string line) { return game.Output.Any(l => l == line); }
    protected int Count(string line) { return game.Output.Count(l => l == line); }
}
