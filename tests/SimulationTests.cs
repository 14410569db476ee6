/*
 * Runs layouts through play mode and checks physics, saved project files and editor state. The
 * helpers build entries with fixed defaults (mass 5, friction 0.6, gravity 2 unless given).
 * Particles writes True into settings/particles.txt before a run so particle effects are switched
 * on. Velocity expectations use a 0.02 s step and gravity -9.81, so a body with gravity scale g
 * gains -9.81 * g * 0.02 per step.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SimulationTests
{
    static string Entry(Object o) { return EditorTests.Entry(o); }
    /// <summary>
    /// Unlike EditorTests.Placed, this demands exactly one match and throws on none or several.
    /// </summary>
    static GameObject Placed(string name) { return GameObject.FindGameObjectsWithTag("Object").Single(g => g.name == name); }
    static Object Square(float x, float y, float gravity = 2) { return new Object { type = "square", x = x, y = y, width = 1, height = 1, gravity = gravity, mass = 5, friction = 0.6f, collision = true, interactWithExplosives = true }; }
    static Object Car(string type, float x, float y, float speed, float gravity = 2) { return new Object { type = type, x = x, y = y, size = 1, gravity = gravity, mass = 5, friction = 0.6f, speed = speed, interactWithExplosives = true }; }
    /// <summary>
    /// Directory.CreateDirectory leaves an existing folder alone, so this works whether or not
    /// settings exists yet.
    /// </summary>
    static string Particles(string data) { Directory.CreateDirectory(Path.Combine(data, "settings")); File.WriteAllText(Path.Combine(data, "settings", "particles.txt"), "True"); return data; }

    [Fact]
    public void PlaySavesEveryFieldWithSettingsLastAndStartsTheObjects()
    {
        string data = Play.NewData();
        // Slot -6 drops a circle at (0, 2) beside the loaded square. Pressing Play must save to
        // P.json, the project file these tests expect Play.Open to use.
        Play.Open(data, Entry(Square(-3, 2)), "drag -6 4 0 2", "press Play", "frames 5");
        JArray saved = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "projects", "P.json")))["objects"];
        // Saved entries keep placement order with settings last. Each one carries every public
        // field of Object, not just the ones its kind uses.
        Assert.Equal(new[] { "square", "circle", "settings" }, saved.Select(e => (string)e["type"]));
        Assert.All(saved, e => Assert.Equal(typeof(Object).GetFields().Length, ((JObject)e).Count));
        Assert.Equal(RigidbodyType2D.Dynamic, Placed("Circle(Clone)").GetComponent<Rigidbody2D>().bodyType);
        Assert.True(GameObject.Find("EditingUI") == null && GameObject.Find("SimulationUI") != null);
        // After reopening P and waiting 56 frames, the circle must be back at (0, 2), so the file
        // holds positions from before the run.
        Play.Run(data, "press P/Open", "frames 56");
        Play.Near(0, 2, Placed("Circle(Clone)").transform.position);
    }

    [Fact]
    public void PauseFreezesTheRunAndTheSliderScalesTime()
    {
        // Gravity 0.5 keeps the fall slow enough to measure a single frame's change.
        Play.Open(Play.NewData(), Entry(Square(0, 2, 0.5f)), "press Play", "frames 5", "press Pause", "frames 1");
        Rigidbody2D body = Placed("Square(Clone)").GetComponent<Rigidbody2D>();
        float y = body.position.y;
        Play.Run(null, "frames 10");
        // Pausing must set timeScale to 0 and switch the Pause button's sprite to play, and the
        // body must not move over ten frames.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("play", Play.Find<UnityEngine.UI.Image>("Pause").sprite.name);
        Assert.Equal(y, body.position.y);
        // Unpausing at playback speed 2 doubles each frame's step, so one frame adds -9.81 * 0.5 *
        // 0.02 * 2 ≈ -0.196 to the vertical velocity.
        Play.Run(null, "press Pause", "slider PlaybackSpeed 2", "frames 1");
        float v = body.velocity.y;
        Play.Run(null, "frames 1");
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(-9.81f * 0.5f * 0.02f * 2, body.velocity.y - v, 3);
    }

    [Fact]
    public void StopBringsBackTheSavedLayoutAndKeepsTheCamera()
    {
        // After 20 frames of play and a pan, Stop must put the square and TNT back at their saved
        // places and make bodies Kinematic again. The camera must keep the x of 1 gained from five
        // frames of Horizontal.
        Play.Open(Play.NewData(), Entry(Square(-3, 2)) + "," + Entry(Tnt(0, 0, false, 0)), "press Play", "frames 20", "axis Horizontal 1", "frames 5", "axis Horizontal 0", "press Stop", "frames 1");
        Play.Near(0, 0, Placed("TNT(Clone)").transform.position);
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
        // Menu, pressed while paused, must reach scene 0 after 60 frames. The second run reopens
        // P, plays 20 frames and quits, and afterwards physics must be off with the last tagged
        // object back at (-3, 2).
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
        // Multiplier 2 makes the square's gravity 2 * 2 = 4 and the circle's 1 * 2 = 2. The
        // expectations count 11 steps, so the square's velocity is -9.81 * 4 * 0.02 * 11 ≈ -8.63.
        Play.Open(Play.NewData(), Entry(Square(-2, 2)) + "," + Entry(circle), "type Gravity Multiplier 2", "frames 1", "press Play", "frames 10");
        Rigidbody2D square = Placed("Square(Clone)").GetComponent<Rigidbody2D>(), ball = Placed("Circle(Clone)").GetComponent<Rigidbody2D>();
        Assert.Equal(-9.81f * 4 * 0.02f * 11, square.velocity.y, 3);
        Assert.Equal(-9.81f * 2 * 0.02f * 11, ball.velocity.y, 3);
        Assert.Equal(3, ball.mass);
        Assert.Equal(0.5f, ball.sharedMaterial.friction);
        // collision false must make the circle a trigger. interactWithExplosives chooses the
        // layer: the circle goes to Physics and the square to InteractsWithExplosions.
        Assert.True(ball.GetComponent<Collider2D>().isTrigger);
        Assert.False(square.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(LayerMask.NameToLayer("Physics"), ball.gameObject.layer);
        Assert.Equal(LayerMask.NameToLayer("InteractsWithExplosions"), square.gameObject.layer);
    }

    [Fact]
    public void MissileAlternatesThrustAndItsFlamesFollowThrustAndParticles()
    {
        // With mass 2 and no gravity, thrust1 60 adds 60 / 2 * 0.02 = 0.6 per step and thrust2 -30
        // adds -0.3.
        Object missile = new Object { type = "missile", x = 0, y = 0, size = 1, gravity = 0, mass = 2, collision = true, delay = 0.1f, thrust1 = 60, thrust2 = -30, interactWithExplosives = true };
        Play.Open(Particles(Play.NewData()), Entry(missile), "press Play", "frames 6");
        Rigidbody2D body = Placed("Missile(Clone)").GetComponent<Rigidbody2D>();
        Missile m = body.GetComponent<Missile>();
        // Six steps at 0.6 give 3.6 while exhaust and smoke are shown, and the exhaust's start
        // speed is 2 during the first thrust.
        Assert.Equal(6 * 0.6f, body.velocity.y, 3);
        Assert.Equal(2, m.exhaust.GetComponent<ParticleSystem>().startSpeed);
        Assert.True(m.exhaust.activeSelf && m.smoke.activeSelf);
        Play.Run(null, "frames 6");
        // The next six steps at -0.3 bring the velocity to 3.6 - 1.8 = 1.8. The smoke's start
        // speed drops to 1 and localScale.y flips to -1 for the negative thrust.
        Assert.Equal(6 * 0.6f - 6 * 0.3f, body.velocity.y, 3);
        Assert.Equal(1, m.smoke.GetComponent<ParticleSystem>().startSpeed);
        Assert.Equal(-1, m.transform.localScale.y);
    }

    static Object Tnt(float x, float y, bool onGround, float gravity = 2) { return new Object { type = "tnt", x = x, y = y, size = 1, gravity = gravity, mass = 5, force = 10, radius = 3, destoryOnExplosion = true, explodeOnGround = onGround }; }

    [Fact]
    public void TntShowsItsRadiusThenExplodesOnTheGroundPushingBodiesAway()
    {
        // A ground-exploding TNT sits at y -2.8 between two weightless squares at x 2 and -1.5.
        // Radius 3 must show as a mask scaled to the diameter 6.
        Play.Open(Particles(Play.NewData()), Entry(Tnt(0, -2.8f, true)) + "," + Entry(Square(2, -2.8f, 0)) + "," + Entry(Square(-1.5f, -2.8f, 0)), "frames 1");
        TNT tnt = Placed("TNT(Clone)").GetComponent<TNT>();
        Assert.True(tnt.radiusLine.activeSelf && tnt.radiusMask.activeSelf);
        Assert.Equal(6, tnt.radiusMask.transform.localScale.x, 3);
        Play.Run(null, "press Play", "frames 8");
        Assert.True(tnt == null);
        Rigidbody2D[] squares = GameObject.FindGameObjectsWithTag("Object").Select(g => g.GetComponent<Rigidbody2D>()).ToArray();
        // The squares come back in placement order, so index 0 is the one at x 2: it must be
        // pushed right and the other left, each faster than 10.
        Assert.True(squares[0].velocity.x > 10 && squares[1].velocity.x < -10);
        // The blast must leave two DestroyParticle objects, and all of them must be gone 50 frames
        // later.
        Assert.Equal(2, Engine.SceneObjects().Count(g => g.GetComponent<DestroyParticle>() != null));
        Play.Run(null, "frames 50");
        Assert.Equal(0, Engine.SceneObjects().Count(g => g.GetComponent<DestroyParticle>() != null));
    }

    [Fact]
    public void TntExplodesOnAPlacedObjectButNotOnTheGroundUnlessSet()
    {
        // The TNT resting on the ground at x -3 without explodeOnGround must survive. The one at
        // (3, 0) must explode on the square below it and drive the square down faster than 10.
        Play.Open(Play.NewData(), Entry(Tnt(-3, -2.8f, false)) + "," + Entry(Tnt(3, 0, false)) + "," + Entry(Square(3, -2.8f, 0)), "press Play", "frames 25");
        Assert.Equal(new[] { -3f }, GameObject.FindGameObjectsWithTag("Object").Where(g => g.GetComponent<TNT>() != null).Select(g => g.GetComponent<TNT>().xCord));
        Assert.True(Placed("Square(Clone)").GetComponent<Rigidbody2D>().velocity.y < -10);
    }

    [Fact]
    public void CarWheelsTurnUpToTenTimesSpeedFacingTheWayTheyDrive()
    {
        // Speeds 50, -50 and 30, with the white car on gravity -2. Wheel spin must settle near ten
        // times the speed: about -500 for 50, +500 for -50 and +300 for 30, with the negative
        // gravity flipping the white car's sign.
        string cars = Entry(Car("orangeCar", -5, 0, 50)) + "," + Entry(Car("blackCar", 0, 0, -50)) + "," + Entry(Car("whiteCar", 5, 0, 30, -2));
        Play.Open(Play.NewData(), cars, "press Play", "frames 30");
        Car[] all = GameObject.FindGameObjectsWithTag("Object").Select(g => g.GetComponent<Car>()).Where(c => c != null).ToArray();
        Assert.InRange(all[0].wheel1.angularVelocity, -540, -500);
        Assert.InRange(all[1].wheel2.angularVelocity, 500, 540);
        Assert.InRange(all[2].wheel1.angularVelocity, 300, 330);
        // The car with negative speed must face left, with localScale.x -1, and the car on
        // negative gravity must be upside down, with localScale.y -1.
        Assert.Equal(new[] { 1f, -1f, 1f }, all.Select(c => c.transform.localScale.x));
        Assert.Equal(-1, all[2].transform.localScale.y);
    }

    [Fact]
    public void LosingAWheelRemovesTheCar()
    {
        // (0.7, -0.35) is expected to hit a wheel of the car at the origin. Shift-deleting that
        // wheel must leave no tagged object at all.
        Play.Open(Play.NewData(), Entry(Car("orangeCar", 0, 0, 50)), "key LeftShift on", "mouse 0.7 -0.35", "down 1", "up 1", "key LeftShift off", "frames 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Object"));
    }

    [Fact]
    public void SpeedPadsSetOrAddSpeedAndStopACarThatReverses()
    {
        string layout = "";
        // Each tuple is car kind, starting speed, pad mode and pad speed. The expected results
        // are: set 20 from 0 gives 20, set -20 from 50 gives -20, increment 30 from 50 gives 80,
        // and increment -80 from 50 gives -30.
        var pads = new[] { ("whiteCar", 0f, "set", 20f), ("orangeCar", 50f, "set", -20f), ("orangeCar", 50f, "increment", 30f), ("orangeCar", 50f, "increment", -80f) };
        for (int i = 0; i < pads.Length; i++)
        {
            Object pad = new Object { type = "speedChanger", x = i * 4, y = -2, width = 1, height = 2, speed = pads[i].Item4, mode = pads[i].Item3 };
            layout += Entry(Car(pads[i].Item1, i * 4, 0, pads[i].Item2)) + "," + Entry(pad) + ",";
        }
        Play.Open(Play.NewData(), layout.TrimEnd(','), "press Play", "frames 20");
        Car[] cars = GameObject.FindGameObjectsWithTag("Object").Select(g => g.GetComponent<Car>()).Where(c => c != null).ToArray();
        // Cars are read back in placement order, so their speeds line up with the pads. The two
        // that end up driving backwards must show a vertical velocity more than 1 above car 0,
        // while car 2 matches it.
        Assert.Equal(new[] { 20f, -20f, 80f, -30f }, cars.Select(c => c.speed));
        Assert.Equal(cars[0].GetComponent<Rigidbody2D>().velocity.y, cars[2].GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(cars[1].GetComponent<Rigidbody2D>().velocity.y > cars[0].GetComponent<Rigidbody2D>().velocity.y + 1);
        Assert.True(cars[3].GetComponent<Rigidbody2D>().velocity.y > cars[0].GetComponent<Rigidbody2D>().velocity.y + 1);
    }

    [Fact]
    public void PortalsSendAnObjectOnceWithTheOtherEndsGravity()
    {
        // The first end at (-3, 0) has gravity 2 and the second at (3, 2) has gravity -1. The
        // square starts just above the first end and falls into it.
        Object portal = new Object { type = "portal", x1 = -3, y1 = 0, x2 = 3, y2 = 2, width1 = 1, height1 = 1, width2 = 1, height2 = 1, gravity1 = 2, gravity2 = -1 };
        Play.Open(Play.NewData(), Entry(portal) + "," + Entry(Square(-3, 1.2f)), "press Play", "frames 10");
        GameObject square = Placed("Square(Clone)");
        Portal first = Placed("Portal(Clone)").GetComponent<PortalController>().portal1;
        // After ten frames the square must be at x 3 with the second end's gravity -1, rising
        // slowly, and recorded in the first end's objectsSent.
        Assert.Equal(3, square.transform.position.x);
        Assert.Equal(-1, square.GetComponent<Square>().gravity);
        Assert.InRange(square.GetComponent<Rigidbody2D>().velocity.y, 0, 2);
        Assert.Contains(square, first.objectsSent);
        Play.Run(null, "frames 40");
        // Forty frames later the record must be empty, and the reversed gravity must have lifted
        // the square above y 3.
        Assert.Empty(first.objectsSent);
        Assert.True(square.transform.position.y > 3);
    }

    [Fact]
    public void JointsJoinTheBodiesUnderTheirHandlesAndTheGroundDropsStaleOnes()
    {
        // Three groups: a fixed joint between a TNT at (0, 0) and a square at (0.9, 0); a hinge
        // joint from (-4, -4) to a square at (-4, -2); and a fixed joint from a square at (4, 0)
        // to the empty point (6, 3).
        string layout = Entry(Tnt(0, 0, false, 0)) + "," + Entry(Square(0.9f, 0, 0)) + "," + Entry(new Object { type = "fixedJoint", x1 = 0, y1 = 0, x2 = 0.9f, y2 = 0 })
            + "," + Entry(Square(-4, -2, 0)) + "," + Entry(new Object { type = "hingeJoint", x1 = -4, y1 = -4, x2 = -4, y2 = -2 })
            + "," + Entry(Square(4, 0, 0)) + "," + Entry(new Object { type = "fixedJoint", x1 = 4, y1 = 0, x2 = 6, y2 = 3 });
        string output = Play.Open(Play.NewData(), layout, "press Play", "frames 5");
        // Hinge joints also carry a FixedJointController, so they are filtered out by type;
        // joints[0] is the TNT pair and joints[1] the one at x 4.
        FixedJointController[] joints = GameObject.FindGameObjectsWithTag("Object").Select(g => g.GetComponent<FixedJointController>()).Where(j => j != null && j.type == "fixedJoint").ToArray();
        FixedJointController joint = joints[0];
        // A handle over nothing is joined to nothing, and its joint stays.
        Assert.DoesNotContain("not working", output);
        Assert.Equal(new Vector2(4, 0), joints[1].fx1.connectedBody.position);
        Assert.Null(joints[1].fx2.connectedBody);
        Assert.Equal(Placed("TNT(Clone)").GetComponent<Rigidbody2D>(), joint.fx1.connectedBody);
        // The TNT's own FixedJoint2D must link back to body1's Rigidbody2D, so the pair is joined
        // from both sides.
        Assert.Equal(joint.body1.GetComponent<Rigidbody2D>(), joint.fx1.connectedBody.GetComponent<FixedJoint2D>().connectedBody);
        GameObject ground = GameObject.Find("Ground");
        // The ground must hold exactly one FixedJoint2D during the run, and none two frames after
        // Stop.
        Assert.Single(ground.GetComponents<FixedJoint2D>());
        Play.Run(null, "press Stop", "frames 2");
        Assert.Empty(ground.GetComponents<FixedJoint2D>());
    }

    [Fact]
    public void RagdollTurnsItsBodyTowardTheTarget()
    {
        // The Ragdoll is added and set up at run time, because the square entry has no ragdoll
        // fields.
        Play.Open(Play.NewData(), Entry(Square(0, 0, 0)), "press Play", "frames 1");
        Ragdoll ragdoll = Placed("Square(Clone)").AddComponent<Ragdoll>();
        ragdoll.rb = ragdoll.GetComponent<Rigidbody2D>();
        ragdoll.targetRotation = 90;
        ragdoll.force = 5;
        Play.Run(null, "frames 1");
        // With target 90 and force 5, one frame must turn the body 9 degrees, a tenth of the
        // target. After 100 more frames it must settle at 90.
        Assert.Equal(9, ragdoll.rb.rotation, 3);
        Play.Run(null, "frames 100");
        Assert.Equal(90, ragdoll.rb.rotation, 1);
    }

    [Fact]
    public void EveryKindIsSavedAndLoadedWithItsValues()
    {
        // Every kind appears once, with values that differ from the helpers' defaults, so a field
        // dropped or swapped while loading or saving changes the output.
        Object[] layout =
        {
            new Object { type = "square", x = 1, y = 2, rotation = 30, width = 2, height = 3, gravity = 1.5f, mass = 4, friction = 0.3f, bounciness = 0.2f, collision = false, interactWithExplosives = false },
            new Object { type = "circle", x = -1, y = 2, rotation = 10, size = 2, gravity = 3, mass = 6, friction = 0.1f, bounciness = 0.5f, collision = true, interactWithExplosives = false },
            new Object { type = "tnt", x = 4, y = 3, rotation = 45, size = 2, gravity = 1, mass = 2, friction = 0.2f, bounciness = 0.1f, force = 20, radius = 4, explodeOnGround = false, destoryOnExplosion = false },
            new Object { type = "missile", x = -4, y = 3, rotation = 90, size = 1.5f, gravity = 1, mass = 3, collision = false, delay = 2, friction = 0.4f, bounciness = 0.3f, thrust1 = 150, thrust2 = -50, interactWithExplosives = false },
            new Object { type = "orangeCar", x = 6, y = 1, rotation = 5, size = 1.5f, gravity = 3, mass = 9, friction = 0.7f, bounciness = 0.2f, speed = 70, interactWithExplosives = false },
            new Object { type = "whiteCar", x = -6, y = 1, size = 1, gravity = 2, mass = 5, speed = 10, interactWithExplosives = true },
            new Object { type = "blackCar", x = 8, y = 1, size = 1, gravity = 2, mass = 5, speed = -10, interactWithExplosives = true },
            new Object { type = "speedChanger", x = 2, y = -2, rotation = 15, width = 2, height = 1, speed = -15, mode = "increment" },
            new Object { type = "portal", x1 = -2, y1 = 1, x2 = 3, y2 = 0, width1 = 2, height1 = 1, width2 = 1, height2 = 3, rotation1 = 90, rotation2 = 180, gravity1 = -1, gravity2 = 4 },
            new Object { type = "settings", gravityMult = 0, frictionMult = 2, bouncinessMult = 3, cameraLocationX = 1, cameraLocationY = 2, cameraLocationZ = -10, cameraSize = 8 },
        };
        string data = Play.NewData();
        // The run loads the layout, lets one frame pass, then presses Play, which writes P.json.
        Play.Open(data, string.Join(",", layout.Select(Entry)), "frames 1", "press Play");
        JArray saved = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "projects", "P.json")))["objects"];
        // Each saved entry must equal its source JSON, compared by value and in the same order, so
        // every field survives loading and saving unchanged.
        Assert.Equal(layout.Select(o => JObject.Parse(Entry(o))), saved.Cast<JObject>(), JToken.EqualityComparer);
    }
}
