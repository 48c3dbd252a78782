using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example afresh, with its own data folder, and drives it with the host's commands.</summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// A fresh folder per test, so no test sees another's saves.
    /// </summary>
    protected readonly string data = Path.Combine(Path.GetTempPath(), "sealegend-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Kept so Dispose can restore the console that was there before this test captured it.
    /// </summary>
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        Host.Start(data); // after the last test's objects are gone, so what they log at their end is not this test's
        // Captured only after the start, so Log holds just this test's output.
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    protected string Log => log.ToString();
    protected string Saves => Path.Combine(data, "Save");

    /// <summary>
    /// Each command's reply is joined in order; an unknown command replies "bad command: ..." and
    /// does not throw.
    /// </summary>
    protected string Do(params string[] commands) => string.Concat(commands.Select(Host.Run));

    protected static GameObject Find(string name) => Host.Find(name);

    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();

    /// <summary>The text shown in that object (its own or its first child's).</summary>
    protected static string Text(string name) => Find(name).GetComponentInChildren<TMPro.TextMeshProUGUI>().text;

    /// <summary>The name of the active object whose name starts with prefix.</summary>
    protected static string Named(string prefix) => Object.FindObjectsOfType<Transform>().First(t => t.name.StartsWith(prefix)).name;

    /// <summary>
    /// Rooms come in the order of graphUI.nodes.
    /// </summary>
    protected static List<Room> Rooms => MG.room_manager.graphUI.nodes.Values.Select(n => n.GetComponent<Room>()).ToList();

    /// <summary>Clicks this very object (by its name and its place among the objects of that name).</summary>
    protected string Click(Component c) =>
        Do($"click {c.name}#{Object.FindObjectsOfType<Transform>().Where(t => t.name == c.name).ToList().IndexOf(c.transform) + 1}");

    /// <summary>Clicks the first available room of that kind.</summary>
    protected Room Walk<T>() where T : Room
    {
        // Throws when no room of that kind is available.
        var room = Rooms.First(r => r is T && r.isAvailable);
        Do("click " + room.name);
        return room;
    }

    /// <summary>A new game, chosen and loaded into "Game".</summary>
    protected void NewGame()
    {
        Do("click btn_addnew");
        // The save's name has a suffix after "save0_", so it is looked up by prefix.
        Do("click " + Named("btn_save0_"), "click btn_load", "wait 0.2");
    }
}
