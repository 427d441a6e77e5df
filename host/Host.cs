/*
 * The Unity player's part: creates the game's start object, then takes the player's commands, one
 * a line, and runs one frame after each. Look-ups here never create objects. Paths name objects
 * from a root; where siblings share a name, "name[k]" is the k-th of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Every log message, show line and error report goes through this writer; it is the console
    /// unless reassigned.
    /// </summary>
    public static TextWriter Out = Console.Out;

    public static void Start()
    {
        // Forwards each Unity log message to Out, prefixed "Log: " for plain logs or with the
        // LogType name otherwise; it is subscribed before the start object exists, so that
        // object's messages are caught too.
        Application.logMessageReceived += (condition, stackTrace, type) =>
            Out.WriteLine((type == LogType.Log ? "Log: " : type + ": ") + condition);
        // The only object created here; its GameStart component begins the game.
        new GameObject("GameStart").AddComponent<GameStart>();
    }

    public static void Run(string line)
    {
        // Splits at the first space only, so "type Canvas/iptName hello world" gives command
        // "type" and argument "Canvas/iptName hello world"; a blank line gives command "" and just
        // runs a frame.
        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
        string command = parts[0];
        string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        // Every command, including empty and unknown ones, runs at least one frame; only wait
        // changes the count.
        int frames = 1;
        switch (command)
        {
            case "":
                break;
            case "show":
                Show(arg);
                break;
            case "click":
                GameObject target = Find(arg);
                // A missing object is reported by Find and the click is dropped, but the frame
                // below still runs.
                if (target == null) break;
                // The first enabled Button on the target or on its nearest ancestor that has one;
                // it is looked up before the pointer-down is sent.
                Button button = Up(target, go => go.GetComponents<Button>().FirstOrDefault(b => b.enabled));
                // Sends pointer-down, then invokes the button's onClick; no pointer-up or
                // pointer-click event is sent.
                Pointer<IPointerDownHandler>(target, h => h.OnPointerDown(new PointerEventData(null)));
                if (button != null) Player.Call(() => button.onClick.Invoke());
                break;
            case "enter":
                Pointer<IPointerEnterHandler>(Find(arg), h => h.OnPointerEnter(new PointerEventData(null)));
                break;
            case "exit":
                Pointer<IPointerExitHandler>(Find(arg), h => h.OnPointerExit(new PointerEventData(null)));
                break;
            case "up":
                Input.ReleaseMouse();
                break;
            case "key":
                KeyCode key;
                // Matches KeyCode names ignoring case, so "space" and "Space" both work; an
                // unknown name is reported and no key is pressed.
                if (Enum.TryParse(arg, true, out key)) Input.PressKey(key);
                else Out.WriteLine("no key: " + arg);
                break;
            case "type":
            case "slide":
                // The path ends at the next space and the value keeps its inner spaces, so "type
                // a/b hello world" sets "hello world".
                string[] pathValue = arg.Split(new[] { ' ' }, 2);
                string value = pathValue.Length > 1 ? pathValue[1] : string.Empty;
                GameObject go2 = Find(pathValue[0]);
                // Only components on the object itself are used, not on its ancestors as with
                // click.
                InputField input = go2 == null ? null : go2.GetComponents<InputField>().FirstOrDefault();
                Slider slider = go2 == null ? null : go2.GetComponents<Slider>().FirstOrDefault();
                if (command == "type" && input != null) input.text = value;
                else if (command == "slide" && slider != null) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
                else Out.WriteLine("no " + (command == "type" ? "input field" : "slider") + ": " + pathValue[0]);
                break;
            case "wait":
                // Seconds become frames at 60 per second: "wait 0.5" runs 30 frames, and "wait 0"
                // or any tiny value still runs 1; the invariant culture makes "." the decimal
                // mark.
                frames = Math.Max(1, (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60));
                break;
            default:
                Out.WriteLine("unknown command: " + command);
                break;
        }
        // Frames run after the command's effect, so its results show up in those frames.
        for (int i = 0; i < frames; i++) Player.Frame();
    }

    /// <summary>The object at the path, active in the hierarchy, or null (said on Out).</summary>
    public static GameObject Find(string path)
    {
        // Walks one path part per level from the roots, matching each part against Name, so a
        // duplicated name needs its suffix, as in "Canvas/Row[1]".
        IEnumerable<Transform> level = Player.Roots.Select(r => r.transform);
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            found = level.FirstOrDefault(t => Name(t) == part);
            if (found == null) break;
            // The next level is the match's children in sibling order.
            level = Enumerable.Range(0, found.childCount).Select(found.GetChild);
        }
        // Only the last object's activeInHierarchy is checked, which is already false when any
        // ancestor is inactive.
        if (found == null || !found.gameObject.activeInHierarchy)
        {
            Out.WriteLine("no active object: " + path);
            return null;
        }
        return found.gameObject;
    }

    /// <summary>
    /// The name used in paths: the plain name when unique among its siblings (or among the roots),
    /// else "name[k]" with k the 0-based index among same-named siblings, inactive ones included;
    /// three "Row" siblings are Row[0], Row[1], Row[2].
    /// </summary>
    static string Name(Transform t)
    {
        IEnumerable<Transform> siblings = t.parent == null ? Player.Roots.Select(r => r.transform) : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild);
        List<Transform> same = siblings.Where(s => s.gameObject.name == t.gameObject.name).ToList();
        return same.Count > 1 ? string.Format("{0}[{1}]", t.gameObject.name, same.IndexOf(t)) : t.gameObject.name;
    }

    /// <summary>The handler on the object or, failing that, on its nearest ancestor, as events bubble in Unity.</summary>
    static T Up<T>(GameObject go, Func<GameObject, T> get) where T : class
    {
        // Walks from the object up to the root; the first non-null result wins.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = get(t.gameObject);
            if (found != null) return found;
        }
        return null;
    }

    static void Pointer<T>(GameObject go, Action<T> send) where T : class
    {
        if (go == null) return;
        // The nearest object in the chain that has at least one T component.
        GameObject owner = Up(go, g => g.GetComponents<T>().Length > 0 ? g : null);
        if (owner == null) return;
        // Every T on that object gets the event, each through Player.Call; objects above it get
        // none.
        foreach (T handler in owner.GetComponents<T>())
            Player.Call(() => send(handler));
    }

    static void Show(string path)
    {
        // With no path, prints each active root and its shown subtree.
        if (path.Length == 0)
        {
            foreach (GameObject root in Player.Roots)
                if (root.activeInHierarchy) Show(root.transform, Name(root.transform));
            return;
        }
        GameObject go = Find(path);
        if (go != null) Show(go.transform, path);
    }

    static void Show(Transform t, string path)
    {
        StringBuilder sb = new StringBuilder(path);
        // Position with at most one decimal: (12.34, -5) prints as "(12.3, -5)".
        sb.AppendFormat(" ({0:0.#}, {1:0.#})", t.localPosition.x, t.localPosition.y);
        // A component may add several fields; a Text is also a Graphic, so it adds both text= and
        // colour=.
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            if (c is Text text) sb.AppendFormat(" text=\"{0}\"", text.text);
            if (c is InputField field) sb.AppendFormat(" input=\"{0}\"", field.text);
            if (c is Graphic graphic) sb.AppendFormat(" colour={0}", graphic.color);
            if (c is Image image && image.sprite != null) sb.AppendFormat(" sprite={0} {1}x{2}", image.sprite.name, image.sprite.texture.width, image.sprite.texture.height);
            if (c is RawImage raw && raw.texture != null) sb.AppendFormat(" texture={0}x{1}", raw.texture.width, raw.texture.height);
        }
        Out.WriteLine(sb.ToString());
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // Children with activeSelf false are skipped with their whole subtree; each path is
            // built with Name, so a printed path can be passed back to Find.
            if (child.gameObject.activeSelf) Show(child, path + "/" + Name(child));
        }
    }
}
