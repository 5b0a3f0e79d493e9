using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: every test runs alone, one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a freshly loaded Main scene through the host, as the program does.
/// </summary>
public abstract class Play
{
    protected readonly Host host;

    /// <summary>
    /// Starts each test as the program starts: the enemies' shared drop count is new too.
    /// </summary>
    protected Play()
    {
        typeof(Enemy).GetField("spawnCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        typeof(Enemy).GetField("dropUpgradeCrystal", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        host = new Host();
    }

    /// <summary>
    /// Runs the commands and returns what was printed meanwhile: sounds and log lines.
    /// </summary>
    protected string Said(params string[] lines)
    {
        TextWriter console = Console.Out;
        var said = new StringWriter();
        Console.SetOut(said);
        try
        {
            foreach (string line in lines)
            {
                host.Run(line);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return said.ToString();
    }

    protected void StartGame()
    {
        Said("wait 0.5", "key", "wait 1.1");
    }

    /// <summary>
    /// Plays frame by frame until the condition holds, at most the given seconds.
    /// </summary>
    protected static bool PlayUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 30f && !condition(); i++)
        {
            Engine.Frame();
        }
        return condition();
    }

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static int Count(string said, string line) => said.Split('\n').Count(l => l.Trim() == line);

    protected static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }
}
