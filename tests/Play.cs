using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start's own scenes with typed commands, as a user would, and keeps the scene live for a look.</summary>
static class Play
{
    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "sandbox-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the program on data and types the commands; with data null, types them into the scene as it is.</summary>
    public static string Run(string data, params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        StringReader input = new StringReader(string.Join("\n", commands));
        try { if (data == null) Program.Commands(input); else Program.Run(data, input); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Opens a project holding these entries from the menu, waits out the fade, then runs the commands.</summary>
    public static string Open(string data, string objects, params string[] commands)
    {
        Directory.CreateDirectory(Path.Combine(data, "projects"));
        File.WriteAllText(Path.Combine(data, "projects", "P.json"), "{\"objects\":[" + objects + "]}");
        return Run(data, new[] { "press P/Open", "frames 55" }.Concat(commands).ToArray());
    }

    public static void Near(float x, float y, Vector3 actual)
    {
        Assert.Equal(x, actual.x, 3);
        Assert.Equal(y, actual.y, 3);
    }

    public static T Find<T>(string name) where T : Component
    {
        return Engine.SceneObjects().Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
    }
}
