/*
 * The start: a console player that does the engine's part. It builds the scene, then reads one
 * command a line and plays it on the stand-in's frame loop (60 frames a virtual second).
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    const string Help = "Commands: click PATH | press PATH SECONDS | drag PATH DX [DY] | key KEYCODE | wait SECONDS | menu PATH ENTRY | show | quit";

    /// <summary>
    /// Builds the scene before any command is read, then plays one input line at a time until a
    /// quit is seen or input ends.
    /// </summary>
    public static void Main()
    {
        Scene.Build();
        Console.WriteLine(Help);
        string line;
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
        {
            // With piped input each command is echoed, so the output reads as a transcript; a
            // typed command is already on screen.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Execute(line);
        }
        // When input ends without a quit command, one is played anyway, so Application.Quit and
        // its frame still happen.
        if (!Engine.hasQuit) Execute("quit");
    }

    public static void Execute(string line)
    {
        // Words are split on spaces with empty ones dropped, so a run of spaces acts as one; a
        // blank line does nothing.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        // Num reads word i as a number in invariant culture, with a dot as the decimal mark. A
        // missing word gives 0, so "drag Box 50" moves along x only. A word that is not a number
        // throws FormatException out of Execute.
        float Num(int i) => a.Length > i ? float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture) : 0;
        // Commands that name an object need it found by GameObject.Find first; when it is not
        // found a message is printed and nothing runs.
        bool takesPath = a[0] is "click" or "press" or "drag" or "menu";
        GameObject go = takesPath && a.Length > 1 ? GameObject.Find(a[1]) : null;
        if (takesPath && go == null)
        {
            Console.WriteLine("no active object " + a[1]);
            return;
        }
        switch (a[0])
        {
            case "click": Click(go); break;
            case "press": Press(go, Num(2)); break;
            case "drag": Drag(go, new Vector2(Num(2), Num(3))); break;
            // Key names match ignoring case; one frame follows so that scripts reading input in
            // their Update see the key.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1], true)); Engine.Step(); break;
            case "wait": Engine.Run(Num(1)); break;
            // Everything after the path is joined back with single spaces, so "menu Game Clear
            // Save" looks for the entry "Clear Save".
            case "menu": Menu(go, string.Join(" ", a.Skip(2))); break;
            case "show": foreach (GameObject root in Engine.roots) Show(root, ""); break;
            case "quit": Application.Quit(); Engine.Step(); break;
            default: Console.WriteLine(Help); break;
        }
    }

    /// <summary>
    /// Button and Toggle are reached only when enabled and interactable. Every handler goes through
    /// Call, so one that throws does not stop the rest. One frame follows, so the effects are there
    /// for the next command.
    /// </summary>
    static void Click(GameObject go)
    {
        // One event at the object's screen point is shared by every click handler below.
        var data = new PointerEventData(EventSystem.current) { position = Screen(go) };
        if (go.GetComponent<Button>() is Button b && b.enabled && b.interactable) Call(b.onClick.Invoke);
        if (go.GetComponent<Toggle>() is Toggle t && t.enabled && t.interactable) Call(() => t.isOn = !t.isOn);
        foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) Call(() => h.OnPointerClick(data));
        Engine.Step();
    }

    /// <summary>
    /// Holds the mouse down on the object for the given virtual time, then releases it and steps
    /// one frame so the release is read; "press Box 1.5" holds for 90 frames.
    /// </summary>
    static void Press(GameObject go, float seconds)
    {
        Vector3 at = Screen(go);
        Input.SetMouse(true, at, go);
        Engine.Run(seconds);
        Input.SetMouse(false, at);
        Engine.Step();
    }

    /// <summary>Presses on the object, moves over ten frames and releases; drag events go to the
    /// nearest object, itself or a parent, that handles them.</summary>
    static void Drag(GameObject go, Vector2 d)
    {
        // Walks up from the object to the first transform whose object has an IDragHandler. When
        // none has one, h stays null and no drag event is sent, though the mouse still moves.
        Transform t = go.transform;
        while (t != null && t.GetComponent<IDragHandler>() == null) t = t.parent;
        Component h = t;
        Vector2 start = Screen(go);
        // T is looked up only on the object found above, so begin and end handlers on any other
        // object are not called.
        void Send<T>(Vector2 pos, Vector2 delta, Action<T, PointerEventData> call)
        {
            if (h != null && h.GetComponent<T>() is T handler) Call(() => call(handler, new PointerEventData(EventSystem.current) { position = pos, delta = delta }));
        }
        Input.SetMouse(true, start, go);
        Send<IBeginDragHandler>(start, Vector2.zero, (x, e) => x.OnBeginDrag(e));
        Engine.Step();
        // Ten equal steps: with d = (100, 0) the pointer goes to start + (10, 0), start + (20, 0)
        // and so on up to start + (100, 0), and each OnDrag carries delta (10, 0).
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMouse(true, start + d * (i / 10f), go);
            Send<IDragHandler>(start + d * (i / 10f), d * 0.1f, (x, e) => x.OnDrag(e));
            Engine.Step();
        }
        Input.SetMouse(false, start + d);
        Send<IEndDragHandler>(start + d, Vector2.zero, (x, e) => x.OnEndDrag(e));
        Engine.Step();
    }

    static void Menu(GameObject go, string entry)
    {
        // Scans every public and non-public instance method of every component for a ContextMenu
        // whose text equals entry exactly, and runs each match. DoNotWrapExceptions lets Call log
        // the method's own exception rather than a TargetInvocationException.
        foreach (Component c in go.GetComponents<Component>())
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.GetCustomAttributes<ContextMenuAttribute>().Any(cm => cm.menuItem == entry)) Call(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null));
        Engine.Step();
    }

    /// <summary>Calls a handler; as the engine's event system does, an exception it throws is logged
    /// and the game goes on.</summary>
    static void Call(Action handler)
    {
        try { handler(); }
        catch (Exception e) { Debug.LogError(e); }
    }

    /// <summary>A world object where the camera shows it; a UI object at the middle of the screen.</summary>
    static Vector3 Screen(GameObject go) =>
        go.transform is RectTransform || Camera.main == null ? new Vector3(540, 960) : Camera.main.WorldToScreenPoint(go.transform.position);

    /// <summary>
    /// Prints an active object and then its descendants, depth first. Each object that adds
    /// something gets one line, with its path from the root joined by slashes.
    /// </summary>
    static void Show(GameObject go, string path)
    {
        // An inactive object hides its whole subtree, since its children are not visited.
        if (!go.activeInHierarchy) return;
        path += go.name;
        string s = "";
        foreach (Component c in go.GetComponents<Component>())
        {
            // Disabled behaviours are left out, so a switched-off button or image does not show.
            if (c is Behaviour b && !b.enabled) continue;
            // Alpha is written only for a Graphic below full opacity.
            string alpha = c is Graphic g && g.color.a < 1 ? $" alpha {g.color.a:F2}" : "";
            // Each component adds at most one description; a sprite renderer without a sprite or a
            // line with no points adds nothing.
            switch (c)
            {
                case Text t: s += $" text \"{t.text}\"{alpha}"; break;
                case Image i: s += $" image {i.sprite?.name ?? "none"}{alpha}"; break;
                case Button btn: s += btn.interactable ? " button" : " button (off)"; break;
                case Toggle tg: s += tg.isOn ? " toggle on" : " toggle off"; break;
                case ImageToggle it: s += it.isOn ? " toggle on" : " toggle off"; break;
                case TextMesh tm: s += $" text \"{tm.text}\""; break;
                case Animator an: s += " animation " + (an.playingState ?? "none"); break;
                case SpriteRenderer sr when sr.sprite != null:
                    s += $" sprite {sr.sprite.name} alpha {sr.color.a:F2} at {sr.transform.position}";
                    if (sr.material.color != Color.white) s += " tinted " + sr.material.color;
                    break;
                case LineRenderer lr when lr.numPositions > 0:
                    // Points are printed as Vector2, so z is dropped.
                    s += $" line alpha {lr.startColor.a:F2}:" + string.Concat(Enumerable.Range(0, lr.numPositions).Select(k => " " + (Vector2)lr.GetPosition(k)));
                    // Only the object named Line2 also gets its world position and its z rotation
                    // in whole degrees.
                    if (lr.name == "Line2") s += $" at {lr.transform.position} turned {lr.transform.eulerAngles.z:F0}";
                    break;
            }
        }
        // An object that adds nothing gets no line, but its children are still visited.
        if (s != "") Console.WriteLine(path + ":" + s);
        foreach (Transform child in go.transform) Show(child.gameObject, path + "/");
    }
}
