// The start: does the host's part of the Unity player. It registers the two scenes, loads the menu,
// and turns typed commands into mouse, keys and button presses, one frame loop at a time.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads one command per line and turns it into input state or widget changes. Mouse, button and
/// press commands advance frames themselves; key, axis, ui and widget commands only set state and
/// wait for a later frames command.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Both the default for new threads and the current thread get the invariant culture, so
        // Number parses "0.5" and Show prints floats with a dot on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PhysicsSandbox");
        Run(data, Console.In);
        // When a quit ended the run, Commands has already called Engine.Quit and quitting stays
        // set, so this only sends OnApplicationQuit when the input simply ran out.
        if (!Application.quitting) Engine.Quit();
    }

    /// <summary>Opens the menu with its data in dataPath and runs the commands read from input, until quit or its end.</summary>
    public static void Run(string dataPath, TextReader input)
    {
        // Both folders exist before any scene runs, and the particles file is written with "False"
        // only when it is missing, so a value already saved there is kept.
        Directory.CreateDirectory(Path.Combine(dataPath, "settings"));
        Directory.CreateDirectory(Path.Combine(dataPath, "projects"));
        string particles = Path.Combine(dataPath, "settings", "particles.txt");
        if (!File.Exists(particles)) File.WriteAllText(particles, "False");
        Application.persistentDataPath = dataPath;
        // Restart clears whatever an earlier Run left. The list index is the build index, so 0 is
        // the menu and 1 the editor, and the first Frame runs the menu's Start calls before any
        // command is read.
        Engine.Restart();
        Engine.scenes.Clear();
        Engine.scenes.Add(Scenes.Menu);
        Engine.scenes.Add(Scenes.Editor);
        Engine.Load(0);
        Engine.Frame();
        Commands(input);
    }

    /// <summary>Runs the commands read from input in the scene as it is, until quit or the input's end.</summary>
    public static void Commands(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Runs of spaces collapse, so "click  1   2" still gives three words.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A bad number, a missing word or an unknown name only prints "error: " and the
            // message, and the next line is still read.
            try { Command(words); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            // This is checked after every command, so a quit from the quit command or from a
            // button listener stops reading and leaves the rest of the input unread.
            if (Application.quitting)
            {
                Engine.Quit();
                return;
            }
        }
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Application.quitting; i++) Engine.Frame();
    }

    /// <summary>
    /// Commands give positions in world units, and this turns them into screen pixels. The main
    /// camera is looked up on each call because the editor camera moves. With no main camera, the
    /// numbers are used as screen coordinates.
    /// </summary>
    static Vector3 Screen(float x, float y)
    {
        Camera camera = Camera.main;
        return camera == null ? new Vector3(x, y, 0) : camera.WorldToScreenPoint(new Vector3(x, y, 0));
    }

    /// <summary>The widget of type T on the object whose name is the longest run of leading words; rest is what follows.</summary>
    static T Widget<T>(string[] words, int valueWords, out string rest)
    {
        // The last valueWords words are kept back for the value, and the longest name is tried
        // first. "type projectName My Project" tries "projectName My Project", then "projectName
        // My", then "projectName", and rest is "My Project"; an object found without a T does not
        // stop the search.
        for (int n = words.Length - 1 - valueWords; n >= 1; n--)
        {
            GameObject g = GameObject.Find(string.Join(" ", words.Skip(1).Take(n)));
            T widget = g == null ? default(T) : g.GetComponent<T>();
            if (widget != null)
            {
                rest = string.Join(" ", words.Skip(1 + n));
                return widget;
            }
        }
        throw new ArgumentException("no " + typeof(T).Name + " named so");
    }

    static void Command(string[] w)
    {
        string rest;
        switch (w[0])
        {
            case "frames": Frames(int.Parse(w[1])); break;
            // Each mouse or button change is followed by one frame so Update sees it. Button
            // indexes outside 0 to 2 throw, since Restart gives Input.buttons three entries.
            case "mouse": Input.mousePosition = Screen(Number(w[1]), Number(w[2])); Frames(1); break;
            case "down": Input.buttons[int.Parse(w[1])] = true; Frames(1); break;
            case "up": Input.buttons[int.Parse(w[1])] = false; Frames(1); break;
            case "click":
                Input.mousePosition = Screen(Number(w[1]), Number(w[2]));
                // The press and the release get a frame each, and EndOfFrame copies buttons into
                // lastButtons after each, so one frame sees the button newly down and the next
                // newly up.
                Input.buttons[0] = true; Frames(1);
                Input.buttons[0] = false; Frames(1);
                break;
            case "drag":
                Vector3 from = Screen(Number(w[1]), Number(w[2])), to = Screen(Number(w[3]), Number(w[4]));
                Input.mousePosition = from;
                Input.buttons[0] = true; Frames(1);
                // The mouse moves a fifth of the way per step: from screen x 0 to 100 it visits
                // 20, 40, 60, 80 and 100. The button is then released on the target, seven frames
                // in all.
                for (int i = 1; i <= 5; i++)
                {
                    Input.mousePosition = from + (to - from) * (i / 5f);
                    Frames(1);
                }
                Input.buttons[0] = false; Frames(1);
                break;
            case "key":
                // The name must match a KeyCode member exactly, case included. Any second word
                // other than "on" releases the key, and no frame is run.
                KeyCode key = Enum.Parse<KeyCode>(w[1]);
                if (w[2] == "on") Input.keys.Add(key); else Input.keys.Remove(key);
                break;
            // Every word between the command and the last one forms the axis name, so "axis Mouse
            // ScrollWheel 1" sets "Mouse ScrollWheel" to 1.
            case "axis": Input.axes[string.Join(" ", w.Skip(1).Take(w.Length - 2))] = Number(w[w.Length - 1]); break;
            case "ui": EventSystem.current.pointerOverUI = w[1] == "on"; break;
            // "type" keeps no value words back, so all words after the field's name become its
            // text, and "type projectName" alone empties it.
            case "type": Widget<TMP_InputField>(w, 0, out rest).text = rest; break;
            case "toggle": Widget<Toggle>(w, 1, out rest).isOn = rest == "on"; break;
            case "slider": Widget<Slider>(w, 1, out rest).value = Number(rest); break;
            case "dropdown": Widget<TMP_Dropdown>(w, 1, out rest).value = int.Parse(rest); break;
            case "press":
                // The listeners are called directly, as a click would. An exception is printed
                // with the button's name instead of ending the command. EndOfFrame then carries
                // out queued destroys and any pending scene load before the next frame.
                Button button = FindButton(string.Join(" ", w.Skip(1)));
                try { button.onClick.Invoke(); }
                catch (Exception e) { Engine.PrintException(e, "Button " + button.name); }
                Engine.EndOfFrame();
                Frames(1);
                break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>A button by its object's name, or a project entry's as "shown name/button name".</summary>
    static Button FindButton(string name)
    {
        // LastIndexOf lets the shown name hold slashes itself, and slash > 0 keeps a leading slash
        // from giving an empty shown name; the plain object name is always tried first.
        int slash = name.LastIndexOf('/');
        GameObject g = GameObject.Find(name);
        if (g == null && slash > 0)
        {
            // Only active objects whose TMP_Text equals the shown name count. Of the first such
            // entry, only direct children are searched, which is where the project entry keeps its
            // Open and Edit buttons.
            GameObject entry = Engine.SceneObjects().FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<TMP_Text>() != null && o.GetComponent<TMP_Text>().text == name.Substring(0, slash));
            if (entry != null) g = entry.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(c => c.name == name.Substring(slash + 1));
        }
        Button button = g == null ? null : g.GetComponent<Button>();
        if (button == null) throw new ArgumentException("no button " + name);
        return button;
    }

    static void Show()
    {
        foreach (GameObject g in Engine.SceneObjects())
        {
            int depth = 0;
            for (Transform t = g.transform.parent; t != null; t = t.parent) depth++;
            string pad = new string(' ', depth * 2);
            Console.WriteLine(pad + g.name + " [" + g.tag + ", " + LayerMask.LayerToName(g.layer) + "]" + (g.activeInHierarchy ? "" : " inactive")
                + " pos=" + g.transform.position + " rot=" + Mathf.Format(g.transform.eulerAngles.z) + " scale=" + g.transform.localScale
                + " {" + string.Join(", ", g.GetComponents<Component>().Select(c => c.GetType().Name)) + "}");
            foreach (Component c in g.GetComponents<Component>())
            {
                if (c is Transform) continue;
                // Bodies are printed from their properties, and friction and bounciness only
                // appear when a sharedMaterial is set.
                if (c is Rigidbody2D rb)
                {
                    Console.WriteLine(pad + "  Rigidbody2D: " + rb.bodyType + " velocity=" + rb.velocity + " angularVelocity=" + Mathf.Format(rb.angularVelocity)
                        + " gravityScale=" + Mathf.Format(rb.gravityScale) + " mass=" + Mathf.Format(rb.mass)
                        + (rb.sharedMaterial == null ? "" : " friction=" + Mathf.Format(rb.sharedMaterial.friction) + " bounciness=" + Mathf.Format(rb.sharedMaterial.bounciness)));
                    continue;
                }
                // Other components print their public instance fields, leaving out fields declared
                // on UnityEngine.Object or Component and any UnityEvent; an enabled component with
                // no such fields gets no line.
                var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.DeclaringType != typeof(UnityEngine.Object) && f.DeclaringType != typeof(Component) && f.FieldType != typeof(UnityEngine.Events.UnityEvent));
                string values = string.Join(" ", fields.Select(f => f.Name + "=" + Text(f.GetValue(c))));
                if (c is Behaviour b && !b.enabled) values += " disabled";
                if (values.Length > 0) Console.WriteLine(pad + "  " + c.GetType().Name + ": " + values);
            }
        }
        // Only the first MainMenu in scene order is listed, and every child of its scroll content
        // must carry a TMP_Text or this throws.
        MainMenu menu = Engine.SceneObjects().Select(g => g.GetComponent<MainMenu>()).FirstOrDefault(m => m != null);
        if (menu != null)
            foreach (Transform entry in menu.scrollContent.transform)
                Console.WriteLine("project: " + entry.GetComponent<TMP_Text>().text);
    }

    static string Text(object value)
    {
        // Unity objects are tested first, so one that compares equal to null under
        // UnityEngine.Object's == operator prints "null", and a live one prints its name.
        if (value is UnityEngine.Object o) return o == null ? "null" : o.name;
        if (value == null) return "null";
        if (value is float f) return Mathf.Format(f);
        // Strings are matched before IEnumerable because a string is itself an enumerable of
        // chars; lists and arrays are printed item by item through this same method.
        if (value is string s) return "\"" + s + "\"";
        if (value is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]";
        return value.ToString();
    }
}
