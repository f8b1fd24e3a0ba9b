using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's title screen with a fresh save folder and a fixed dice seed; the game then
/// runs only through the frames a test asks for.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Saves = Path.Combine(Path.GetTempPath(), "misha-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    protected GameTest()
    {
        Debug.Quiet = true;
        Debug.Logged += Log.Add;
        UnityEngine.Random.InitState(1);
        Scenes.Start(Saves);
    }

    public void Dispose()
    {
        Debug.Logged -= Log.Add;
        Engine.Reset();
        if (Directory.Exists(Saves)) Directory.Delete(Saves, true);
    }

    protected static void Run(float seconds) => Engine.Step(seconds);

    /// <summary>New Game on a title card, then the frames until stage 0 stands.</summary>
    protected static void NewGame(int slot = 0)
    {
        Host.Click("NewGame" + slot);
        Run(3.5f);
    }

    /// <summary>Quits and starts the program again on the same save folder.</summary>
    protected void Restart() => Scenes.Start(Saves);

    protected string SaveFile(string name) => Path.Combine(Saves, name);

    protected void NoErrors() => Assert.Empty(Engine.Errors);
}
