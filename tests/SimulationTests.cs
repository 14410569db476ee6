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
    static string Particles(string data) { Directory.CreateDirectory(Path.Combine(data, "settings")); File.WriteAllText(Path.Combine(data, "settings", "particles.txt"), "True"); return data; }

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

    [Fact]
    public void SquaresAndCirclesFallWithTheirSettings()
    {
        Object circle = new Object { type = "circle", x = 2, y = 2, size = 1, gravity = 1, mass = 3, friction = 0.5f, collision = false, interactWithExplosives = false };
        Play.Open(Play.NewData(), Entry(Square(-2, 2)) + "," + Entry(circle), "type Gravity Multiplier 2", "frames 1", "press Play", "frames 10");
        Rigidbody2D square = Placed("Square(Clone)").GetComponent<Rigidbody2D>(), ball = Placed("Circle(Clone)").GetComponent<Rigidbody2D>();
        Assert.Equal(-9.81f * 4 * 0.02f * 11, square.velocity.y, 3);
        Assert.Equal(-9.81f * 2 * 0.02f * 11, ball.velocity.y, 3);
        Assert.Equal(3, ball.mass);
        Assert.Equal(0.5f, ball.sharedMaterial.friction);
        Assert.True(ball.GetComponent<Collider2D>().isTrigger);
        Assert.False(square.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(LayerMask.NameToLayer("Physics"), ball.gameObject.layer);
        Assert.Equal(LayerMask.NameToLayer("InteractsWithExplosions"), square.gameObject.layer);
    }

    [Fact]
    public void MissileAlternatesThrustAndItsFlamesFollowThrustAndParticles()
    {
        Object missile = new Object { type = "missile", x = 0, y = 0, size = 1, gravity = 0, mass = 2, collision = true, delay = 0.1f, thrust1 = 60, thrust2 = -30, interactWithExplosives = true };
        Play.Open(Particles(Play.NewData()), Entry(missile), "press Play", "frames 6");
        Rigidbody2D body = Placed("Missile(Clone)").GetComponent<Rigidbody2D>();
        Missile m = body.GetComponent<Missile>();
        Assert.Equal(6 * 0.6f, body.velocity.y, 3);
        Assert.Equal(2, m.exhaust.GetComponent<ParticleSystem>().startSpeed);
        Assert.True(m.exhaust.activeSelf && m.smoke.activeSelf);
        Play.Run(null, "frames 6");
        Assert.Equal(6 * 0.6f - 6 * 0.3f, body.velocity.y, 3);
        Assert.Equal(1, m.smoke.GetComponent<ParticleSystem>().startSpeed);
        Assert.Equal(-1, m.transform.localScale.y);
    }

    static Object Tnt(float x, float y, bool onGround) { return new Object { type = "tnt", x = x, y = y, size = 1, gravity = 2, mass = 5, force = 10, radius = 3, destoryOnExplosion = true, explodeOnGround = onGround }; }

    [Fact]
    public void TntShowsItsRadiusThenExplodesOnTheGroundPushingBodiesAway()
    {
        Play.Open(Particles(Play.NewData()), Entry(Tnt(0, -2.8f, true)) + "," + Entry(Square(2, -2.8f, 0)) + "," + Entry(Square(-1.5f, -2.8f, 0)), "frames 1");
        TNT tnt = Placed("TNT(Clone)").GetComponent<TNT>();
        Assert.True(tnt.radiusLine.activeSelf && tnt.radiusMask.activeSelf);
        Assert.Equal(6, tnt.radiusMask.transform.localScale.x, 3);
        Play.Run(null, "press Play", "frames 8");
        Assert.True(tnt == null);
        Rigidbody2D[] squares = GameObject.FindGameObjectsWithTag("Object").Select(g => g.GetComponent<Rigidbody2D>()).ToArray();
        Assert.True(squares[0].velocity.x > 10 && squares[1].velocity.x < -10);
        Assert.Equal(2, Engine.SceneObjects().Count(g => g.GetComponent<DestroyParticle>() != null));
        Play.Run(null, "frames 50");
        Assert.Equal(0, Engine.SceneObjects().Count(g => g.GetComponent<DestroyParticle>() != null));
    }

    [Fact]
    public void TntExplodesOnAPlacedObjectButNotOnTheGroundUnlessSet()
    {
        Play.Open(Play.NewData(), Entry(Tnt(-3, -2.8f, false)) + "," + Entry(Tnt(3, 0, false)) + "," + Entry(Square(3, -2.8f, 0)), "press Play", "frames 25");
        Assert.Equal(new[] { -3f }, GameObject.FindGameObjectsWithTag("Object").Where(g => g.GetComponent<TNT>() != null).Select(g => g.GetComponent<TNT>().xCord));
        Assert.True(Placed("Square(Clone)").GetComponent<Rigidbody2D>().velocity.y < -10);
    }
}
