using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh through the start's own scene, from progress saved as the game
/// saves it, and reads what the stand-ins print.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();
    protected Scene scene;

    protected GameTest()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
    }

    public void Dispose() => Console.SetOut(console);

    protected string Output => output.ToString();

    /// <summary>Starts the game; a score of -1 starts the level at its full score.</summary>
    protected string Start(int level = 0, int path = 0, float score = -1f)
    {
        PlayerPrefs.SetInt("PLAYER_PREFS_LEVEL", level);
        PlayerPrefs.SetInt("PLAYER_PREFS_LEVEL_PATH", path);
        PlayerPrefs.SetFloat("PLAYER_PREFS_SCORE", score);
        scene = Host.Build();
        Engine.Frames(1);
        return Host.Status(scene);
    }

    protected string Do(string command) => Host.Run(scene, command);

    /// <summary>Taps until the score is used up and the evolve overlay shows.</summary>
    protected string UseUpScore()
    {
        string status = "";
        for (int i = 0; i < 200 && !status.Contains("evolve overlay"); i++) status = Do("tap");
        Assert.Contains("evolve overlay", status);
        return status;
    }

    /// <summary>Evolves to the next level and waits until play goes on.</summary>
    protected string Evolve()
    {
        UseUpScore();
        Do("grey");
        return Do("wait 7");
    }
}
