using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scenes as the player does and begins in the lobby, with empty
/// PlayerPrefs kept in a file of the tests' own.
/// </summary>
public abstract class PlayTest
{
    static PlayTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid() + ".txt"));
    }

    protected PlayTest()
    {
        Program.Start();
        PlayerPrefs.DeleteAll();
    }

    protected static void Do(params string[] arrCommand)
    {
        foreach (string strCommand in arrCommand)
        {
            Program.Run(strCommand);
        }
    }

    protected static T Find<T>(string strName)
    {
        return GameObject.Find(strName).GetComponent<T>();
    }

    protected static GameEngine cGameEngine
    {
        get { return Find<GameEngine>("GameObject"); }
    }

    /// <summary>
    /// Taps the three places of the set that GameEngine found.
    /// </summary>
    protected static void TapSet()
    {
        TapAll((int[])cGameEngine.arrSetCardsIndex.Clone());
    }

    protected static void TapAll(int[] arrPlace)
    {
        foreach (int nPlace in arrPlace)
        {
            Do("tap " + nPlace);
        }
    }
}
