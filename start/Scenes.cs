// The menu scene (build index 0) and the editor scene (build index 1), built in code as their scene
// files would hold them: objects, components, the values the inspector sets, each button's listener,
// and the prefabs, kept outside the scene. Art is a blank Sprite.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each public method builds every root object of one scene straight into the scene and wires the
/// fields and listeners; Program registers them in build order. Objects passed to Engine.Prefab
/// leave the scene and serve only as sources for copies.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The layer index is looked up once. The ground and most parts go on it, while portal ends and
    /// the speed changer stay on layer 0.
    /// </summary>
    static readonly int explosive = LayerMask.NameToLayer("InteractsWithExplosions");

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        // A root, or a child of a RectTransform, gets a RectTransform, so the whole tree under
        // Canvas does while children of the camera get a plain Transform. The position is applied
        // after parenting, so it is local.
        GameObject g = new GameObject(name, parent == null || parent.transform is RectTransform);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static Button Button(GameObject parent, string name, UnityAction call)
    {
        Button button = Child(parent, name).AddComponent<Button>();
        // A null call leaves the button with no listener, as for the project entry's Open and Edit
        // buttons.
        if (call != null) button.onClick.AddListener(call);
        return button;
    }

    static TMP_InputField InputField(GameObject parent, string name, string text)
    {
        TMP_InputField field = Child(parent, name).AddComponent<TMP_InputField>();
        field.text = text;
        return field;
    }

    static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        // The tag is what makes it Camera.main, which Program uses to map world positions to the
        // screen. At z -10 it looks toward the scene at z 0, and an orthographic size of 5 shows
        // 10 world units from bottom to top.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 5;
        return camera;
    }

    public static void Menu()
    {
        MainCamera();
        GameObject canvas = Child(null, "Canvas");
        // MainMenu sits on its own root, not under the canvas, and the fields set below stand for
        // what the inspector would hold.
        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.fade = Child(canvas, "Fade").AddComponent<Animator>();
        menu.ProjectList = Child(canvas, "ProjectList");
        menu.projectName = InputField(menu.ProjectList, "projectName", "");
        Button(menu.ProjectList, "Create", menu.CreateNewProject);
        Button(menu.ProjectList, "Settings", menu.LoadSettings);
        Button(menu.ProjectList, "Quit", menu.Quit);
        // Content is nested in Scroll View, and Program's show command lists its children as
        // projects.
        menu.scrollContent = Child(Child(menu.ProjectList, "Scroll View"), "Content");
        menu.EditingUI = Child(canvas, "EditingUI");
        menu.RenameProject = InputField(menu.EditingUI, "RenameProject", "");
        menu.SaveChangesButton = Button(menu.EditingUI, "SaveChanges", menu.SaveChanges);
        Button(menu.EditingUI, "Delete", menu.DeleteProject);
        Button(menu.EditingUI, "Copy", menu.CopyProject);
        menu.settings = Child(canvas, "SettingsPanel");
        menu.particles = Child(menu.settings, "Particles").AddComponent<Toggle>();
        Button(menu.settings, "SaveSettings", menu.SaveSettings);
        // The panel is built while active and hidden last, so it and its children are inactive in
        // the hierarchy and the engine sends them no messages until it is shown.
        menu.settings.SetActive(false);

        // A root made by Child gets a RectTransform. The entry's text sits on the root and its
        // buttons are direct children, which is the shape FindButton's "shown name/button name"
        // form searches.
        GameObject entry = Child(null, "Project");
        entry.AddComponent<TMP_Text>();
        Button(entry, "Open", null);
        Button(entry, "Edit", null);
        menu.projectNameText = Engine.Prefab(entry);
    }

    public static void Editor()
    {
        GameObject camera = MainCamera();
        CameraController controller = camera.AddComponent<CameraController>();
        // The camera's body is kinematic, so no gravity or collision moves it.
        controller.rb = camera.AddComponent<Rigidbody2D>();
        controller.rb.bodyType = RigidbodyType2D.Kinematic;
        controller.speed = 10;
        controller.zoomSpeed = 100;
        camera.AddComponent<CameraDragging>();

        GameObject ground = new GameObject("Ground");
        ground.tag = "Ground";
        ground.layer = explosive;
        // The ground is 1000 units wide and 1 high, on a static body.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(1000, 1);
        ground.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        ground.AddComponent<ResetGround>().yValue = -4;

        GameObject main = new GameObject("Main");
        Manager manager = main.AddComponent<Manager>();
        Edit edit = main.AddComponent<Edit>();
        Add add = main.AddComponent<Add>();
        main.AddComponent<Move>();
        Settings settings = main.AddComponent<Settings>();
        // Both collections start empty rather than null before any project is loaded.
        manager.json = new Manager.SerializableList<Object> { objects = new List<Object>() };
        manager.physicsObjects = new GameObject[0];

        GameObject canvas = Child(null, "Canvas");
        manager.fade = Child(canvas, "Fade").AddComponent<Animator>();
        // The palette and the editing buttons move with the camera; a palette entry is clicked through its collider.
        manager.editingUI = Child(camera, "EditingUI", 0, 0, 5);
        Button(manager.editingUI, "Play", manager.StartPhysics);
        // Add's items must already be filled when the component is added, since nothing here sets
        // them. Entries are 1.5 units apart from x -7.5, so an eleventh lands at 7.5, at y 4, one
        // unit below the top of the 10-unit view.
        for (int i = 0; i < add.items.Length; i++)
        {
            GameObject entry = Child(manager.editingUI, add.items[i], -7.5f + 1.5f * i, 4);
            entry.tag = "UI";
            // Being a trigger, the entry's collider takes part in no collisions.
            entry.AddComponent<BoxCollider2D>().isTrigger = true;
        }

        // Reachable in a run too: FadeMenu restores time for a paused run.
        Button(canvas, "Menu", manager.LoadMainMenu);
        manager.simulationUI = Child(canvas, "SimulationUI");
        manager.pause = new Sprite { name = "pause" };
        manager.play = new Sprite { name = "play" };
        manager.pauseButton = Button(manager.simulationUI, "Pause", manager.Pause).gameObject.AddComponent<Image>();
        // The button starts showing the pause sprite; both sprites are blank and told apart only
        // by name.
        manager.pauseButton.sprite = manager.pause;
        Button(manager.simulationUI, "Stop", () => manager.Reset(false));
        manager.playbackSpeed = Child(manager.simulationUI, "PlaybackSpeed").AddComponent<Slider>();
        // PlaybackSpeed starts at 1, and the whole simulation UI starts hidden.
        manager.playbackSpeed.value = 1;
        manager.simulationUI.SetActive(false);

        manager.settingUI = Child(canvas, "SettingUI").AddComponent<CanvasGroup>();
        // All three settings fields start at "1".
        settings.gravity = InputField(manager.settingUI.gameObject, "Gravity Multiplier", "1");
        settings.frictionInput = InputField(manager.settingUI.gameObject, "Friction", "1");
        settings.bouncinessInput = InputField(manager.settingUI.gameObject, "Bounciness", "1");
        foreach (TMP_InputField field in new[] { settings.frictionInput, settings.bouncinessInput })
        {
            // Each of the two fields carries its own EditPhysicsMaterial, and both are wired to
            // the friction and the bounciness fields alike.
            EditPhysicsMaterial clamp = field.gameObject.AddComponent<EditPhysicsMaterial>();
            clamp.friction = settings.frictionInput;
            clamp.bounce = settings.bouncinessInput;
        }

        // Every name must match a public field of Edit exactly, spelling included, or GetField
        // gives null and SetValue throws. All inputs start at "0".
        Panel(edit, canvas, "editSquare", "width height rotation mass gravity friction bounciness", "collision explosives");
        Panel(edit, canvas, "editCircle", "circleSize circleRotation circleMass circleGravity circleFriction circleBounciness", "circleCollision circleExplosives");
        Panel(edit, canvas, "editMissile", "missileSize missileRotation missileMass missileGravity missileFriction missileBounciness missileThrust1 missileThrust2 missileDelay", "missileCollision missileExplosives");
        Panel(edit, canvas, "editTNT", "TNTSize TNTRotation TNTMass TNTGravity TNTFriction TNTBounciness TNTForce TNTRadius", "TNTDestory TNTGround");
        Panel(edit, canvas, "editCar", "carSize carRotation carMass carGravity carFriction carBounciness carSpeed", "carExplosives");
        Panel(edit, canvas, "editPortal", "portalWidth portalHeight portalRotation portalGravityChange", "");
        Panel(edit, canvas, "editSpeed", "speedWidth speedHeight speedRotation speedChange", "");
        // speedMode is a dropdown, which Panel does not make, so it is added to the speed panel
        // here.
        edit.speedMode = Child(edit.editSpeed, "speedMode").AddComponent<TMP_Dropdown>();
        edit.deleteItem = Button(canvas, "Delete", edit.Delete).gameObject;
        // The cast holds because the button was made under the canvas, whose tree uses
        // RectTransforms.
        edit.deleteTransform = (RectTransform)edit.deleteItem.transform;

        // Prefabs fills the manager's prefab fields, so it must run before add.objects reads them;
        // the order here is the order Add's array holds.
        Prefabs(manager);
        add.objects = new[] { manager.square, manager.circle, manager.fixedJoint, manager.hingeJoint, manager.missile, manager.TNT, manager.orangeCar, manager.whiteCar, manager.blackCar, manager.portal, manager.speedChanger };
    }

    /// <summary>A property panel of Edit's with its inputs and toggles, each object named as Edit's field.</summary>
    static void Panel(Edit edit, GameObject canvas, string panel, string inputs, string toggles)
    {
        GameObject g = Child(canvas, panel);
        // The panel object goes into the Edit field named like it, such as editSquare.
        typeof(Edit).GetField(panel).SetValue(edit, g);
        foreach (string name in inputs.Split(' '))
            typeof(Edit).GetField(name).SetValue(edit, InputField(g, name, "0"));
        // Toggles are split with empty entries removed, so "" gives no toggles for the portal and
        // speed panels. Inputs are split without this, so an empty inputs string would look up a
        // field named "".
        foreach (string name in toggles.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            typeof(Edit).GetField(name).SetValue(edit, Child(g, name).AddComponent<Toggle>());
    }

    /// <summary>A placeable part: tagged "Object", a blank sprite of that size, a collider and a kinematic body.</summary>
    static GameObject Part(string name, Vector2 size, bool circle, int layer)
    {
        GameObject g = new GameObject(name);
        g.tag = "Object";
        g.layer = layer;
        g.AddComponent<SpriteRenderer>().size = size;
        // A circle's radius is half the width, 0.5 for the unit-size parts; boxes get no size set
        // here.
        if (circle) g.AddComponent<CircleCollider2D>().radius = size.x / 2;
        else g.AddComponent<BoxCollider2D>();
        // Every part starts kinematic, and nothing here makes one dynamic.
        g.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return g;
    }

    static GameObject Particles(GameObject parent, string name)
    {
        GameObject g = Child(parent, name);
        g.AddComponent<ParticleSystem>();
        return g;
    }

    static GameObject Explosion(string name)
    {
        // The explosion effects are separate root prefabs, each holding a DestroyParticle, not
        // children of the TNT.
        GameObject g = Particles(null, name);
        g.AddComponent<DestroyParticle>();
        return Engine.Prefab(g);
    }

    static void Prefabs(Manager manager)
    {
        GameObject square = Part("Square", new Vector2(1, 1), false, explosive);
        Square s = square.AddComponent<Square>();
        s.gravity = 2;
        manager.square = Engine.Prefab(square);

        GameObject circle = Part("Circle", new Vector2(1, 1), true, explosive);
        circle.AddComponent<Circle>().sm = Child(circle, "Mask").AddComponent<SpriteMask>();
        manager.circle = Engine.Prefab(circle);

        GameObject missile = Part("Missile", new Vector2(1, 1), false, explosive);
        Missile m = missile.AddComponent<Missile>();
        // Both thrusts start at 200 and the delay at 5. Exhaust and smoke are child particle
        // objects, so each copy gets its own.
        m.thrust1 = 200;
        m.thrust2 = 200;
        m.delay = 5;
        m.exhaust = Particles(missile, "Exhaust");
        m.smoke = Particles(missile, "Smoke");
        manager.missile = Engine.Prefab(missile);

        GameObject tnt = Part("TNT", new Vector2(1, 1), false, explosive);
        TNT t = tnt.AddComponent<TNT>();
        t.radius = 3;
        t.destoryOnExplosion = true;
        // The radius line and mask are children and are copied with each TNT. The explosion
        // prefabs are only referenced, and Engine's copy remaps only objects inside the copied
        // tree, so every TNT copy points at the same two prefabs.
        t.radiusLine = Child(tnt, "Radius Line");
        t.radiusLine.AddComponent<SpriteRenderer>();
        t.radiusMask = Child(tnt, "Radius Mask");
        t.radiusMask.AddComponent<SpriteMask>();
        t.exhaust = Explosion("Explosion");
        t.smoke = Explosion("Explosion Smoke");
        manager.TNT = Engine.Prefab(tnt);

        // Each colour is its own prefab with its own type string and speed: 50, 0 and -50.
        manager.orangeCar = Car("Orange Car", "orangeCar", 50);
        manager.whiteCar = Car("White Car", "whiteCar", 0);
        manager.blackCar = Car("Black Car", "blackCar", -50);
        manager.portal = Portal();
        manager.fixedJoint = Joint("Fixed Joint", "fixedJoint");
        manager.hingeJoint = Joint("Hinge Joint", "hingeJoint");

        // The speed changer is a trigger part on layer 0 whose width and height fields match its 1
        // by 2 sprite; its two direction sprites are blanks told apart by name.
        GameObject pad = Part("Speed Changer", new Vector2(1, 2), false, 0);
        pad.GetComponent<Collider2D>().isTrigger = true;
        ChangeSpeed cs = pad.AddComponent<ChangeSpeed>();
        cs.width = 1;
        cs.height = 2;
        cs.speed = 10;
        cs.forward = new Sprite { name = "forward" };
        cs.backward = new Sprite { name = "backward" };
        manager.speedChanger = Engine.Prefab(pad);
    }

    static GameObject Car(string name, string type, float speed)
    {
        // The body is 2 by 0.5, so its underside is at y -0.25.
        GameObject body = Part(name, new Vector2(2, 0.5f), false, explosive);
        Car car = body.AddComponent<Car>();
        car.type = type;
        car.speed = speed;
        Rigidbody2D[] wheels = new Rigidbody2D[2];
        HingeJoint2D[] hinges = new HingeJoint2D[2];
        for (int i = 0; i < 2; i++)
        {
            // Each wheel is made as a root part 0.5 across, then moved under the body to x -0.7 or
            // 0.7 and y -0.35. With radius 0.25 it reaches down to y -0.6, below the body.
            GameObject wheel = Part("Wheel", new Vector2(0.5f, 0.5f), true, explosive);
            wheel.transform.parent = body.transform;
            wheel.transform.localPosition = new Vector3(i == 0 ? -0.7f : 0.7f, -0.35f, 0);
            wheels[i] = wheel.GetComponent<Rigidbody2D>();
            // Both hinges sit on the body, one per wheel, and hinge1 and wheel1 share index 0.
            hinges[i] = body.AddComponent<HingeJoint2D>();
            hinges[i].connectedBody = wheels[i];
        }
        car.wheel1 = wheels[0];
        car.wheel2 = wheels[1];
        car.hinge1 = hinges[0];
        car.hinge2 = hinges[1];
        return Engine.Prefab(body);
    }

    static GameObject Portal()
    {
        // The root holds only the controller and a LineRenderer; the two ends beneath it are
        // trigger parts on layer 0.
        GameObject pair = new GameObject("Portal");
        pair.tag = "Object";
        PortalController controller = pair.AddComponent<PortalController>();
        pair.AddComponent<LineRenderer>();
        Portal[] ends = new Portal[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject end = Part("Portal", new Vector2(1, 1), false, 0);
            end.transform.parent = pair.transform;
            end.GetComponent<Collider2D>().isTrigger = true;
            ends[i] = end.AddComponent<Portal>();
            ends[i].portalParticles = Particles(end, "Portal Particles").GetComponent<ParticleSystem>();
        }
        // Each end points at the other. This is set after the loop because the second end does not
        // exist during the first pass.
        ends[0].otherPortal = ends[1].gameObject;
        ends[1].otherPortal = ends[0].gameObject;
        controller.portal1 = ends[0];
        controller.portal2 = ends[1];
        // Both ends start 1 by 1, at x -2 and 2, with gravity 2.
        controller.width1 = controller.width2 = controller.height1 = controller.height2 = 1;
        controller.xCord1 = -2;
        controller.xCord2 = 2;
        controller.gravity1 = controller.gravity2 = 2;
        return Engine.Prefab(pair);
    }

    static GameObject Joint(string name, string type)
    {
        GameObject joint = new GameObject(name);
        joint.tag = "Object";
        FixedJointController controller = joint.AddComponent<FixedJointController>();
        controller.type = type;
        // The mask selects the "Physics" and "InteractsWithExplosions" layers together.
        controller.jointable = LayerMask.GetMask("Physics", "InteractsWithExplosions");
        joint.AddComponent<LineRenderer>();
        GameObject[] handles = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Each handle is a child tagged Object with a 0.15-radius circle, a kinematic body, a
            // FixedJoint2D and a Joint. body1 and fx1 belong to the first handle, body2 and fx2 to
            // the second.
            handles[i] = Child(joint, "Handle " + (i + 1));
            handles[i].tag = "Object";
            handles[i].AddComponent<CircleCollider2D>().radius = 0.15f;
            handles[i].AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            handles[i].AddComponent<FixedJoint2D>();
            handles[i].AddComponent<Joint>();
        }
        controller.body1 = handles[0];
        controller.body2 = handles[1];
        controller.fx1 = handles[0].GetComponent<FixedJoint2D>();
        controller.fx2 = handles[1].GetComponent<FixedJoint2D>();
        return Engine.Prefab(joint);
    }
}
