/*
 * Drives the project menu with Play.Run against a fresh data folder. Each test checks both the
 * files written under projects and settings and the names the menu lists. The show step prints one
 * "project: name" line per listed project, which Projects pulls out so the listing can be compared
 * with the files on disk.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string[] Projects(string output)
    {
        // Keeps lines that start with the 9-character prefix "project: ", drops the prefix and
        // trims the rest, so "project: Level\r" becomes "Level".
        return output.Split('\n').Where(l => l.StartsWith("project: ")).Select(l => l.Substring(9).Trim()).ToArray();
    }

    [Fact]
    public void ListsProjectsNewestFirstWithoutExtension()
    {
        string data = Play.NewData();
        Directory.CreateDirectory(Path.Combine(data, "projects"));
        // Each file's write time is set its age in hours into the past, so New (1) is newest and
        // Old (3) oldest. The listing must follow those times, not the order written, and must
        // drop .json.
        foreach (var (name, age) in new[] { ("Old", 3), ("New", 1), ("Middle", 2) })
        {
            string path = Path.Combine(data, "projects", name + ".json");
            File.WriteAllText(path, "{\"objects\":[]}");
            File.SetLastWriteTime(path, DateTime.Now.AddHours(-age));
        }
        Assert.Equal(new[] { "New", "Middle", "Old" }, Projects(Play.Run(data, "show")));
    }

    [Fact]
    public void CreatesAProjectButNotAnEmptyNameNorOverAnExistingOne()
    {
        string data = Play.NewData();
        Directory.CreateDirectory(Path.Combine(data, "projects"));
        File.WriteAllText(Path.Combine(data, "projects", "Kept.json"), "kept");
        // The first Create has an empty name and must write nothing, Level must get a file with an
        // empty objects list, and the existing Kept must keep its text. A count of exactly two
        // files rules out any stray file.
        string output = Play.Run(data, "press Create", "type projectName Level", "press Create", "type projectName Kept", "press Create", "show");
        Assert.Equal("{\"objects\":[]}", File.ReadAllText(Path.Combine(data, "projects", "Level.json")));
        Assert.Equal("kept", File.ReadAllText(Path.Combine(data, "projects", "Kept.json")));
        Assert.Equal(2, Directory.GetFiles(Path.Combine(data, "projects")).Length);
        // Level comes first because it was just written, in line with the newest-first order.
        Assert.Equal(new[] { "Level", "Kept" }, Projects(output));
    }

    [Fact]
    public void OpensAProjectInTheEditorAfterTheFade()
    {
        string data = Play.NewData();
        // Open writes the chosen file name into settings/project.txt at once. After 30 frames the
        // menu is still scene 0 with only the fade trigger fired; the second run waits 60 frames,
        // by which the editor scene 1 must be loaded with a Manager on Main.
        Play.Run(data, "type projectName Level", "press Create", "press Level/Open", "frames 30");
        Assert.Equal("Level.json", File.ReadAllText(Path.Combine(data, "settings", "project.txt")));
        Assert.Equal(0, Engine.activeScene);
        Assert.Equal("fade", Play.Find<Animator>("Fade").trigger);
        Play.Run(data, "type projectName Level", "press Create", "press Level/Open", "frames 60");
        Assert.Equal(1, Engine.activeScene);
        Assert.NotNull(GameObject.Find("Main").GetComponent<Manager>());
    }

    [Fact]
    public void RenamesCopiesAndDeletesThroughTheEditPanel()
    {
        string data = Play.NewData();
        string projects = Path.Combine(data, "projects");
        // Renaming A to B must replace A.json with B.json, and Copy must add "Copy of B.json". The
        // names are sorted before comparing, so directory order does not matter.
        string output = Play.Run(data, "type projectName A", "press Create", "press A/Edit", "type RenameProject B", "press SaveChanges",
            "press B/Edit", "press Copy", "show");
        Assert.Equal(new[] { "B.json", "Copy of B.json" }, Directory.GetFiles(projects).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        Assert.Contains("Copy of B", Projects(output));
        output = Play.Run(data, "press B/Edit", "press Delete", "show");
        Assert.Equal(new[] { "Copy of B" }, Projects(output));
        Assert.False(File.Exists(Path.Combine(projects, "B.json")));
    }

    [Fact]
    public void ParticlesSettingIsSavedAndShownAgain()
    {
        string data = Play.NewData();
        // With no settings file, Particles starts off. Saving writes the toggle as the text True,
        // and reopening Settings must read it back and show the Particles object.
        Assert.DoesNotContain("Exception", Play.Run(data, "press Settings"));
        Assert.False(Play.Find<Toggle>("Particles").isOn);
        Play.Run(null, "toggle Particles on", "press SaveSettings");
        Assert.Equal("True", File.ReadAllText(Path.Combine(data, "settings", "particles.txt")));
        Play.Run(data, "press Settings");
        Assert.True(Play.Find<Toggle>("Particles").isOn);
        Assert.True(GameObject.Find("Particles") != null);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        string data = Play.NewData();
        // Steps after Quit must have no effect, so Never.json must not appear.
        Play.Run(data, "press Quit", "type projectName Never", "press Create");
        Assert.False(File.Exists(Path.Combine(data, "projects", "Never.json")));
    }
}
