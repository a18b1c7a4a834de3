// The engine's part for the game: loads the scene, runs the frames, turns typed commands into
// fingers and button clicks, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from console text. Start registers the scene builder, clears any held finger
/// and loads the scene; Main then feeds each line to Do until input ends. Do handles show, frames,
/// pinch, touch, drag and release itself, and otherwise calls a same-named public method on a scene
/// script. Every input reaches the scene through Frame, which sets Input.touches for one
/// Engine.RunFrame and then empties them. The finger field carries a held touch from one command to
/// the next.
/// </summary>
public static class Host
{
    /// <summary>
    /// Screen point of the finger that is down, or null when none is; set by touch and drag, and
    /// cleared by release and by Start.
    /// </summary>
    static Vector2? finger;

    public static void Main()
    {
        Start();
        Console.WriteLine("Type a button's handler (MainMenuToCharSelect, ...), touch T, drag T, release, pinch A B, frames N or show.");
        string line;
        while ((line = Console.ReadLine()) != null)
            Do(line);
    }

    public static void Start()
    {
        // Registered before Load, which looks the builder up by this name and only logs an error
        // if it is missing.
        Engine.Scenes[MrX_Player_View.Name] = MrX_Player_View.Build;
        finger = null;
        Engine.Load(MrX_Player_View.Name);
    }

    public static void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "show": Console.Write(Show()); return;
            case "frames": for (int i = int.Parse(words[1]); i > 0; i--) Frame(); return;
            case "pinch":
                float from = float.Parse(words[1], CultureInfo.InvariantCulture), to = float.Parse(words[2], CultureInfo.InvariantCulture);
                // The two fingers sit either side of the screen centre, to pixels apart, each
                // having moved outward by half the change: pinch 300 250 gives x 275 and 525 with
                // deltas +25 and -25, so they are 50 pixels closer.
                Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(to / 2, 0), moved = new Vector2((to - from) / 2, 0);
                Frame(new Touch { position = centre - half, deltaPosition = new Vector2(0, 0) - moved, phase = TouchPhase.Moved },
                      new Touch { position = centre + half, deltaPosition = moved, phase = TouchPhase.Moved });
                return;
            case "touch":
            case "drag":
            case "release":
                Vector2? point = words[0] == "release" ? finger : Point(words.Skip(1).ToArray());
                // touch needs only a point; drag and release also need a finger already down.
                if (point == null || (words[0] != "touch" && finger == null))
                {
                    Console.WriteLine(words[0] != "touch" && finger == null ? "No finger is down" : "No such object or point: " + string.Join(" ", words.Skip(1)));
                    return;
                }
                TouchPhase phase = words[0] == "touch" ? TouchPhase.Began : words[0] == "drag" ? TouchPhase.Moved : TouchPhase.Ended;
                // The delta is taken against the old finger before it is overwritten below; a
                // release reuses the finger's point, so its delta is zero.
                Vector2 delta = phase == TouchPhase.Began ? new Vector2(0, 0) : point.Value - finger.Value;
                finger = phase == TouchPhase.Ended ? null : point;
                Frame(new Touch { position = point.Value, deltaPosition = delta, phase = phase });
                return;
        }
        // Any other word names a handler. The first script in scene order, inactive ones included,
        // whose own class declares a public parameterless method of that name has it called; an
        // exception is logged, and then one frame runs.
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
        {
            MethodInfo handler = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            if (handler == null)
                continue;
            try { handler.Invoke(script, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            Frame();
            return;
        }
        Console.WriteLine("Unknown command: " + words[0]);
    }

    /// <summary>One frame; with no touch given, a finger that is down stays still.</summary>
    static void Frame(params Touch[] touches)
    {
        // With no touch passed and a finger held, the finger is resent as Stationary so scripts
        // still see it every frame; touches are emptied after the frame.
        Input.touches = touches.Length > 0 || finger == null ? touches
            : new[] { new Touch { position = finger.Value, phase = TouchPhase.Stationary } };
        Engine.RunFrame();
        Input.touches = new Touch[0];
    }

    /// <summary>The screen point of a scene object by name, or of "x y".</summary>
    static Vector2? Point(string[] words)
    {
        // Exactly two numbers are a screen point, so drag 0 0 is the corner; anything else is
        // joined back into an object name, so drag 15 finds stop 15.
        if (words.Length == 2 && float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            return new Vector2(x, y);
        GameObject target = Find(string.Join(" ", words));
        return target == null ? null : Camera.main.WorldToScreenPoint(target.transform.position);
    }

    /// <summary>A scene object by name, an active one first.</summary>
    public static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject)
            .Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();

    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>(false).Where(t => t.parent == null))
            Show(root, "", screen);
        return screen.ToString();
    }

    static void Show(Transform t, string indent, StringBuilder screen)
    {
        if (!t.gameObject.activeSelf)
            return;
        GameObject o = t.gameObject;
        screen.Append(indent + o.name);
        if (o.GetComponent<Camera>() is Camera c)
            screen.Append($" at {(Vector2)t.position} " + (c.orthographic ? "size " + c.orthographicSize : "field of view " + c.fieldOfView));
        if (o.GetComponent<Game_Manager>() != null)
            screen.Append($" at {(Vector2)t.position}");
        if (o.GetComponent<Player>() is Player p)
            screen.Append($" at stop {p.Current_Node?.name ?? "-"} {(Vector2)t.position}, colour {Name(o.GetComponent<SpriteRenderer>().color)}, tickets: taxi {p.Taxi_Tickets}, bus {p.Bus_Tickets}, underground {p.Tube_Tickets}, black {p.MrX_Tickets}, double {p.DoubleMove_Tickets}");
        if (o.GetComponent<Node>() != null)
            screen.Append(" (stop, lit)");
        if (o.GetComponent<Text>() is Text text)
            screen.Append(": \"" + text.text + "\"");
        if (o.GetComponent<Image>() is Image image)
            screen.Append(": " + (image.sprite != null ? image.sprite.name : Name(image.color)));
        if (o.GetComponent<LineRenderer>() is LineRenderer line)
            screen.Append($": trail {(Vector2)line.GetPosition(0)} to {(Vector2)line.GetPosition(1)}");
        screen.AppendLine();
        foreach (Transform child in t)
            Show(child, indent + "  ", screen);
    }

    /// <summary>
    /// A colour not in the palette gives the default pair with a null key, which falls through to
    /// white or to the RGBA text.
    /// </summary>
    static string Name(Color colour) => MrX_Player_View.Colours.FirstOrDefault(c => c.Value.Equals(colour)).Key
        ?? (colour.Equals(new Color(1, 1, 1)) ? "white" : colour.ToString());
}
