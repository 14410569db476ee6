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

    public static string Run(string data, params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Program.Run(data, new StringReader(string.Join("\n", commands))); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static T Find<T>(string name) where T : Component
    {
        return Engine.SceneObjects().Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
    }
}
