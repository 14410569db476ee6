using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SimulationTests
{
    static string Entry(Object o) { return EditorTests.Entry(o); }
    static GameObject Placed(string name) { return GameObject.FindGameObjectsWithTag("Object").Single(g => g.name == name); }
    static Object Square(float x, float y, float gravity = 2) { return new Object { type = "square", x = x, y = y, width = 1, height = 1, gravity = gravity, mass = 5, friction = 0.6f, collision = true, interactWithExplosives = true }; }
    static Object Car(string type, float x, float y, float speed, float gravity = 2) { return new Object { type = type, x = x, y = y, size = 1, gravity = gravity, mass = 5, friction = 0.6f, speed = speed, interactWithExplosives = true }; }
    static string Particles(string data) { File.WriteAllText(Path.Combine(data, "settings", "particles.txt"), "True"); return data; }

    [Fact]
    public void PlaySavesEveryFieldWithSettingsLastAndStartsTheObjects()
    {
        string data = Play.NewData();
        Play.Open(data, Entry(Square(-3, 2)), "drag -6 4 0 2", "press Play", "frames 5");
        JArray saved = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "projects", "P.json")))["objects"];
        Assert.Equal(new[] { "square", "circle", "settings" }, saved.Select(e => (string)e["type"]));
        Assert.All(saved, e => Assert.Equal(typeof(Object).GetFields().Length, ((JObject)e).Count));
        Assert.Equal(RigidbodyType2D.Dynamic, Placed("Circle(Clone)").GetComponent<Rigidbody2D>().bodyType);
        Assert.True(GameObject.Find("EditingUI") == null && GameObject.Find("SimulationUI") != null);
        Play.Run(data, "press P/Open", "frames 56");
        Play.Near(0, 2, Placed("Circle(Clone)").transform.position);
    }

    [Fact]
    public void PauseFreezesTheRunAndTheSliderScalesTime()
    {
        Play.Open(Play.NewData(), Entry(Square(0, 2, 0.5f)), "press Play", "frames 5", "press Pause", "frames 1");
        Rigidbody2D body = Placed("Square(Clone)").GetComponent<Rigidbody2D>();
        float y = body.position.y;
        Play.Run(null, "frames 10");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("play", Play.Find<UnityEngine.UI.Image>("Pause").sprite.name);
        Assert.Equal(y, body.position.y);
        Play.Run(null, "press Pause", "slider PlaybackSpeed 2", "frames 1");
        float v = body.velocity.y;
        Play.Run(null, "frames 1");
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(-9.81f * 0.5f * 0.02f * 2, body.velocity.y - v, 3);
    }

    [Fact]
    public void StopBringsBackTheSavedLayoutAndKeepsTheCamera()
    {
        Play.Open(Play.NewData(), Entry(Square(-3, 2)), "press Play", "frames 20", "axis Horizontal 1", "frames 5", "axis Horizontal 0", "press Stop", "frames 1");
        GameObject square = Placed("Square(Clone)");
        Play.Near(-3, 2, square.transform.position);
        Assert.Equal(RigidbodyType2D.Kinematic, square.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(1, Camera.main.transform.position.x, 3);
        Assert.True(GameObject.Find("EditingUI") != null && GameObject.Find("SimulationUI") == null);
    }

    [Fact]
    public void MenuButtonGoesBackToTheMenuAndQuittingResetsTheRun()
    {
        string data = Play.NewData();
        Play.Open(data, Entry(Square(-3, 2)), "press Play", "press Pause", "frames 5", "press Menu", "frames 60");
        Assert.Equal(0, Engine.activeScene);
        Play.Run(data, "press P/Open", "frames 55", "press Play", "frames 20", "quit");
        Assert.False(GameObject.Find("Main").GetComponent<Manager>().physics);
        Play.Near(-3, 2, GameObject.FindGameObjectsWithTag("Object").Last().transform.position);
    }
}
