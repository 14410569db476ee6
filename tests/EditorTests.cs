/*
 * Drives the level editor through scripted input and checks the live scene it builds. Each test
 * makes a fresh data folder with Play.NewData, then calls Play.Open with that folder, a
 * comma-joined list of JSON entries built by Entry, and a sequence of step strings such as drag,
 * click, type, toggle and frames. Play.Run with null continues the same scene with more steps.
 * Placed then looks objects up by clone name among those tagged Object, so every assertion reads
 * the scene as the steps left it.
 */
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Serializes one Object with Json.NET. Entries are joined with commas into the layout string
    /// that Play.Open receives, and SimulationTests reuses this helper.
    /// </summary>
    public static string Entry(Object entry) { return JsonConvert.SerializeObject(entry); }

    /// <summary>
    /// A one-by-one square centred at (2, 1) with gravity 2 and friction 0.6. Tests click at 2 1 to
    /// select it, and derive expected values from these fields.
    /// </summary>
    public static readonly string square = Entry(new Object { type = "square", x = 2, y = 1, width = 1, height = 1, gravity = 2, mass = 5, friction = 0.6f, collision = true, interactWithExplosives = true });

    /// <summary>
    /// Returns all matches as an array, so callers can assert Single, Empty or a count on it.
    /// </summary>
    static GameObject[] Placed(string name) { return GameObject.FindGameObjectsWithTag("Object").Where(g => g.name == name).ToArray(); }

    [Fact]
    public void OpeningAProjectBuildsItsEntriesAndSettings()
    {
        // gravityMult 3 times the square's gravity 2 gives the gravityScale 6 checked below.
        // frictionMult 2 must appear as the text 2 in the Friction field, and the camera takes its
        // position and size straight from this entry.
        string settings = Entry(new Object { type = "settings", gravityMult = 3, frictionMult = 2, bouncinessMult = 1, cameraLocationX = 4, cameraLocationY = 1, cameraLocationZ = -10, cameraSize = 7 });
        Play.Open(Play.NewData(), square + "," + settings, "frames 1");
        Square s = Placed("Square(Clone)").Single().GetComponent<Square>();
        Assert.Equal(new Vector2(2, 1), (Vector2)s.transform.position);
        Assert.Equal(6, s.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal("2", Play.Find<TMP_InputField>("Friction").text);
        Assert.Equal(new Vector3(4, 1, -10), Camera.main.transform.position);
        Assert.Equal(7, Camera.main.orthographicSize);
    }

    [Fact]
    public void EachPaletteKindIsPlacedWhereReleasedAndSelected()
    {
        // Clone names in palette order. Item i is dragged from x = -7.5 + 1.5 * i at y 4, so i = 2
        // starts at -4.5 (Fixed Joint) and i = 9 at 6 (Portal). Other tests reuse these start
        // points.
        string[] placed = { "Square(Clone)", "Circle(Clone)", "Fixed Joint(Clone)", "Hinge Joint(Clone)", "Missile(Clone)", "TNT(Clone)", "Orange Car(Clone)", "White Car(Clone)", "Black Car(Clone)", "Portal(Clone)", "Speed Changer(Clone)" };
        string data = Play.NewData();
        for (int i = 0; i < placed.Length; i++)
        {
            // Every round reopens the same folder with no entries, so Single only passes if the
            // one dropped object is the only one by that name.
            Assert.DoesNotContain("Exception", Play.Open(data, "", "drag " + (-7.5f + 1.5f * i) + " 4 3 -1", "frames 1"));
            GameObject g = Placed(placed[i]).Single();
            Edit edit = GameObject.Find("Main").GetComponent<Edit>();
            // Joints and portals are checked by a handle rather than their transform. For a drop
            // at (3, -1), the fixed joint's first handle must be at (3, 0) and the portal's first
            // end at (2, -1). Every other kind must sit exactly at (3, -1) and become the
            // selection.
            if (g.GetComponent<FixedJointController>() != null)
                Assert.Equal(new Vector2(3, 0), g.GetComponent<FixedJointController>().jointCords1);
            else if (g.GetComponent<PortalController>() != null)
                Assert.Equal(new Vector2(2, -1), (Vector2)g.GetComponent<PortalController>().portal1.transform.position);
            else
            {
                Assert.Equal(new Vector2(3, -1), (Vector2)g.transform.position);
                Assert.Equal(g, edit.selectedItem);
            }
        }
        // With the UI switched on during the drag, the expected result is that nothing is placed
        // at all.
        Play.Open(data, "", "ui on", "drag -7.5 4 3 -1", "ui off", "frames 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Object"));
    }

    [Fact]
    public void SelectingShowsValuesTypingChangesThemAndRightClickClears()
    {
        // Clicking the square's centre selects it and opens editSquare. Typing width 3 must change
        // both the field and the SpriteRenderer size to (3, 1), and switching collision off must
        // make the collider a trigger.
        Play.Open(Play.NewData(), square, "click 2 1", "type width 3", "toggle collision off", "frames 1");
        Square s = Placed("Square(Clone)").Single().GetComponent<Square>();
        Assert.True(GameObject.Find("editSquare") != null);
        Assert.Equal("5", Play.Find<TMP_InputField>("mass").text);
        Assert.Equal(3, s.width);
        Assert.Equal(new Vector2(3, 1), s.GetComponent<SpriteRenderer>().size);
        Assert.True(s.GetComponent<Collider2D>().isTrigger);
        // A blank width and a lone minus for height must not throw and must leave the size at 3 by
        // 1, while the valid mass 7 in the same run is applied.
        Assert.DoesNotContain("Exception", Play.Run(null, "type width", "type height -", "type mass 7", "frames 1"));
        Assert.Equal(new Vector2(3, 1), new Vector2(s.width, s.height));
        Assert.Equal(7, s.mass);
        // A press and release of mouse button 1 must clear the selection and remove the edit
        // panel.
        Play.Run(null, "down 1", "up 1", "frames 1");
        Assert.True(GameObject.Find("Main").GetComponent<Edit>().selectedItem == null);
        Assert.True(GameObject.Find("editSquare") == null);
    }

    [Fact]
    public void DeletesTheSelectionAndShiftRightClickedObjectsWithTheirPair()
    {
        string data = Play.NewData();
        // Places a fixed joint dropped at (-3, 0) and a portal dropped at (3, -3), then selects
        // the square and deletes it with the Delete key.
        Play.Open(data, square, "drag -4.5 4 -3 0", "drag 6 4 3 -3", "click 2 1", "frames 1", "press Delete", "frames 1");
        Assert.Empty(Placed("Square(Clone)"));
        // By the offsets seen when placing, (-3, 1) is the joint's first handle and (2, -3) the
        // portal's first end. Shift with button 1 on each must remove it with its pair, leaving no
        // tagged object.
        Play.Run(null, "key LeftShift on", "mouse -3 1", "down 1", "up 1", "mouse 2 -3", "down 1", "up 1", "key LeftShift off", "frames 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Object"));
    }

    [Fact]
    public void DraggingMovesAnObjectWithTheJointHandlesOnIt()
    {
        // The fixed joint dropped at (2, 0) puts its first handle on the square's centre (2, 1).
        // Grabbing the square 0.3 off centre at (2.3, 1.3) and releasing at (-1, 3) keeps that
        // offset, so the square lands at (-1.3, 2.7).
        Play.Open(Play.NewData(), square, "drag -4.5 4 2 0", "drag 2.3 1.3 -1 3", "frames 1");
        Play.Near(-1.3f, 2.7f, Placed("Square(Clone)").Single().transform.position);
        FixedJointController joint = Placed("Fixed Joint(Clone)").Single().GetComponent<FixedJointController>();
        // The handle on the square follows it, while the second handle, which started at (2, -1)
        // over nothing, must stay put.
        Play.Near(-1.3f, 2.7f, joint.jointCords1);
        Assert.Equal(new Vector2(2, -1), joint.jointCords2);
    }

    [Fact]
    public void MultipliersChangeEveryBodyAndNegativeMaterialFieldsGoBackToZero()
    {
        // Adds a missile, TNT and orange car at x = 4, 7 and 10, each with gravity 2 and friction
        // 0.6, so the multipliers can be checked on every body kind.
        string others = string.Join(",", new[] { "missile", "tnt", "orangeCar" }.Select((type, i) => Entry(new Object { type = type, x = 4 + 3 * i, y = 1, size = 1, gravity = 2, mass = 5, friction = 0.6f })));
        // Slot -6 is the circle, dropped at (-2, 1). Multipliers 3 and 2 must turn gravity 2 into
        // 6 and friction 0.6 into 1.2 on all five bodies, and the negative bounciness must show as
        // 0.
        Play.Open(Play.NewData(), square + "," + others, "drag -6 4 -2 1", "type Gravity Multiplier 3", "type Friction 2", "type Bounciness -1", "frames 1");
        string[] names = { "Square(Clone)", "Circle(Clone)", "Missile(Clone)", "TNT(Clone)", "Orange Car(Clone)" };
        Rigidbody2D[] bodies = names.Select(name => Placed(name).Single().GetComponent<Rigidbody2D>()).ToArray();
        PhysicsMaterial2D[] materials = bodies.Select(body => body.sharedMaterial).ToArray();
        Assert.Equal("0", Play.Find<TMPro.TMP_InputField>("Bounciness").text);
        // A field that holds no number yet keeps the last multiplier, and each body keeps its one material.
        Assert.DoesNotContain("Exception", Play.Run(null, "type Gravity Multiplier", "type Friction -", "type Bounciness -1", "frames 2"));
        Assert.Equal("0", Play.Find<TMPro.TMP_InputField>("Bounciness").text);
        for (int i = 0; i < bodies.Length; i++)
        {
            Assert.Equal(6, bodies[i].gravityScale);
            Assert.Equal(1.2f, bodies[i].sharedMaterial.friction, 4);
            // Materials are compared by reference, so each multiplier change must edit the body's
            // existing PhysicsMaterial2D rather than assign a new one.
            Assert.Same(materials[i], bodies[i].sharedMaterial);
        }
    }

    [Fact]
    public void CameraPansZoomsWithinBoundsAndStopsAtTheBottom()
    {
        // Ten frames of Horizontal move the camera 2 units in x. Sixty frames of scroll -1 zoom
        // out to 99.9, and sixty of scroll 1 zoom back in to 2.1, so both sizes act as bounds.
        Play.Open(Play.NewData(), "", "axis Horizontal 1", "frames 10", "axis Horizontal 0", "axis Mouse ScrollWheel -1", "frames 60", "axis Mouse ScrollWheel 0", "frames 1");
        Camera camera = Camera.main;
        Assert.Equal(2, camera.transform.position.x, 3);
        Assert.Equal(99.9f, camera.orthographicSize, 3);
        Play.Run(null, "axis Mouse ScrollWheel 1", "frames 60", "axis Mouse ScrollWheel 0", "frames 1");
        Assert.Equal(2.1f, camera.orthographicSize, 3);
        // Dragging with button 1 from (2, 0) to (3, 1) pans the opposite way, moving the camera to
        // x 1. Holding Vertical down for 100 frames must then stop at y -5.
        Play.Run(null, "mouse 2 0", "down 1", "mouse 3 1", "up 1", "axis Vertical -1", "frames 100", "axis Vertical 0");
        Play.Near(1, -5, camera.transform.position);
        // In a fresh scene, three frames at +0.5 and two at -0.5 net one frame of half-strength
        // zoom-in, which must land on 3.1.
        Play.Open(Play.NewData(), "", "axis Mouse ScrollWheel 0.5", "frames 3", "axis Mouse ScrollWheel -0.5", "frames 2", "axis Mouse ScrollWheel 0", "frames 1");
        Assert.Equal(3.1f, Camera.main.orthographicSize, 3);
    }
}
