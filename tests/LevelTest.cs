using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the level (or the home shop) as examples/Level builds it, with saved preferences of
/// its own, and drives it with the start's commands.
/// </summary>
public abstract class LevelTest : IDisposable
{
    protected readonly Player player;
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected LevelTest(bool home = false)
    {
        Host.NewScene();
        Host.PrefsFile = prefs;
        Level.Build(home);
        Run("wait 0.1");
        player = Find<Player>();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception"));
        Host.NewScene();
        File.Delete(prefs);
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Level.Run(line);
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static int Count(string logged) => Host.Log.Count(line => line.Contains(logged));

    // Puts the player there, standing on the ground unless y says otherwise.
    protected void Place(float x, float y = 0.8f)
    {
        player.transform.position = new Vector3(x, y);
        Run("wait 0.04");
    }

    protected static Rect Drawn(string what, int index = 0)
    {
        var line = Host.Drawn.Where(d => d.StartsWith(what)).ElementAt(index);
        var n = line.Substring(line.LastIndexOf('(') + 1).TrimEnd(')').Split(", ").Select(float.Parse).ToArray();
        return new Rect(n[0], n[1], n[2], n[3]);
    }

    protected static void Click(Rect rect) => Run($"click {rect.x + rect.width / 2} {rect.y + rect.height / 2}");
}
