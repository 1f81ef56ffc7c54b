// The player: builds a scene from Scenes/<Name>.json and drives the engine stand-in's frames from
// typed commands (show, call, click, drag, pinch, type, key, wait, quit), one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every player command runs through this class; any exception a command throws is reported as an
/// error line, and the player keeps reading.
/// </summary>
internal static class Program
{
    /// <summary>
    /// The first argument names the scene, with "Logo" as the default. EngineHost.Run is called
    /// once after loading and again after every command, including one that failed, so each command
    /// starts from the state the previous one left. The exit code is always 0.
    /// </summary>
    private static int Main(string[] args)
    {
        // The invariant culture also covers string concatenations that don't go through F, such as
        // the sprite size in Show. Without it, those would print with the machine's decimal
        // separator.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // UTF-8 without a byte-order mark keeps non-ASCII label text readable and puts nothing
        // before the first output line.
        Console.OutputEncoding = new UTF8Encoding(false);
        // The app's and the plugins' scripts must be loaded for the layouts' component types.
        _ = new[] { typeof(UI_Logo).Assembly, typeof(vp_Timer).Assembly };
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "Logo");
        EngineHost.Run();
        string line;
        // QuitRequested is checked before each read, so the loop stops as soon as the engine asks
        // to quit, even while input is still pending. End of input also ends the loop.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = Split(line);
            // A blank line, or one with only spaces, gives no words and is skipped without running
            // the engine.
            if (words.Count == 0)
                continue;
            // "quit" breaks out before any further frames run.
            if (words[0] == "quit")
                break;
            // A command with too few words throws an index exception here, and a bad number throws
            // a format exception. Both become an "[Error] player:" line.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Error(e.Message);
            }
            EngineHost.Run();
        }
        return 0;
    }

    private static void Run(List<string> w)
    {
        // The command's own words follow w[0]. How many words each command reads is fixed by its
        // case below.
        switch (w[0])
        {
            case "show":
                foreach (var root in EngineHost.roots.ToArray())
                    Show(root, 0);
                break;
            case "call":
                Call(w[1], w.Skip(2).ToArray());
                break;
            case "click":
                Click(Find(w[1]));
                break;
            case "drag":
                Drag(Find(w[1]), Number(w[2]), Number(w[3]));
                break;
            case "pinch":
                Pinch(Find(w[1]), Number(w[2]), Number(w[3]));
                break;
            case "type":
                var go = Find(w[1]);
                // Split drops empty words, so runs of spaces collapse: `type Name a   b` sets "a
                // b". To keep inner spaces or set an empty text, use `type Name "a   b"` or `type
                // Name ""`.
                string text = string.Join(" ", w.Skip(2));
                // An InputField on the object takes the text. Only when there is none is a Text on
                // the same object set directly.
                if (go.GetComponent<InputField>() is InputField field)
                    field.text = text;
                else
                    go.GetComponent<Text>().text = text;
                break;
            case "key":
                // The key name is parsed case-insensitively, so "escape" gives KeyCode.Escape. One
                // frame runs right away so the press is handled before Main's next Run.
                EngineHost.KeyDown(Enum.Parse<KeyCode>(w[1], true));
                EngineHost.RunFrame();
                break;
            case "wait":
                EngineHost.Run(Number(w[1]), false);
                break;
            default:
                // An unknown command only prints an error. Main still runs the engine afterwards.
                Error("unknown command " + w[0]);
                break;
        }
    }

    /// <summary>Words split on spaces; "quoted text" is one word.</summary>
    private static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        // `quoted` flips at each quote mark. `any` records that the current word has begun, and a
        // quote mark sets it too. That is why `""` yields an empty word rather than nothing.
        bool quoted = false, any = false;
        // Trimming means leading and trailing spaces make no empty words. Inside the line, a
        // second space in a row finds `any` false and adds nothing.
        foreach (char c in line.Trim())
        {
            // Quote marks are never kept and may sit mid-word: ab"c d" gives the single word "abc
            // d". An unclosed quote makes the rest of the line one word.
            if (c == '"')
                quoted = !quoted;
            else if (c == ' ' && !quoted)
            {
                if (any)
                    words.Add(word.ToString());
                word.Clear();
                any = false;
                continue;
            }
            else
                word.Append(c);
            any = true;
        }
        if (any)
            words.Add(word.ToString());
        return words;
    }

    /// <summary>
    /// A number that isn't in invariant format throws, and Main reports the exception.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    private static void Error(string message) => Console.WriteLine("[Error] player: " + message);

    /// <summary>
    /// Turns a missing object into an error that names the path the user typed.
    /// </summary>
    private static GameObject Find(string path) => EngineHost.Find(path) ?? throw new ArgumentException("no object at " + path);

    /// <summary>call [path:]Type.Method args: a static method, or the one on the object at path, or on the first active one.</summary>
    private static void Call(string spec, string[] args)
    {
        // For "Canvas/Panel:UI_Logo.Show", path is "Canvas/Panel", typeName is "UI_Logo" and name
        // is "Show". With no colon, colon is -1, so typeName starts at index 0 and path stays
        // null. The last dot splits type from method, so a path before the colon may itself
        // contain dots.
        int colon = spec.IndexOf(':'), dot = spec.LastIndexOf('.');
        string path = colon < 0 ? null : spec.Substring(0, colon), typeName = spec.Substring(colon + 1, dot - colon - 1), name = spec.Substring(dot + 1);
        var type = EngineHost.FindType(typeName, null) ?? throw new ArgumentException("unknown type " + typeName);
        // Overloads are matched only by name and argument count. Static ones are ordered first,
        // and the order is otherwise kept.
        var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == name && m.GetParameters().Length == args.Length).OrderBy(m => m.IsStatic ? 0 : 1).ToArray();
        if (methods.Length == 0)
            throw new ArgumentException("no method " + typeName + "." + name + " taking " + args.Length + " argument(s)");
        // Candidates are tried in order. The first whose every argument converts through Arg is
        // invoked, and no other.
        foreach (var method in methods)
        {
            object[] values;
            try
            {
                values = method.GetParameters().Select((p, i) => Arg(args[i], p.ParameterType)).ToArray();
            }
            catch (Exception) when (method != methods[^1])
            {
                continue;
            }
            object target = null;
            // With a path, the target is the component of the type on that object. Without one, it
            // is the first component of the type found across EngineHost.Active() objects, in
            // their order.
            if (!method.IsStatic)
                target = (path == null ? EngineHost.Active().SelectMany(g => g.comps).FirstOrDefault(type.IsInstanceOfType) : Find(path).GetComponent(type))
                    ?? throw new ArgumentException("no active " + typeName + (path == null ? "" : " on " + path));
            // DoNotWrapExceptions lets the method's own exception come out as itself instead of
            // inside a TargetInvocationException.
            EngineHost.Safe(() => method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null));
            return;
        }
    }

    /// <summary>A number (for enums too), text, or an object's path for a GameObject or component.</summary>
    private static object Arg(string s, Type t)
    {
        // string and object parameters get the word unchanged.
        if (t == typeof(string) || t == typeof(object))
            return s;
        // "1" becomes the enum value 1, while a name such as "linear" matches case-insensitively.
        if (t.IsEnum)
            return int.TryParse(s, out int n) ? Enum.ToObject(t, n) : Enum.Parse(t, s, true);
        // "1" means true. Any other word must be "true" or "false" in any case; "0" throws, which
        // lets Call try another overload.
        if (t == typeof(bool))
            return s == "1" || bool.Parse(s);
        // Every primitive is parsed as a double and then converted, so "3" works for an int.
        // Convert rounds, so "2.7" for an int gives 3.
        if (t.IsPrimitive)
            return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t);
        if (t == typeof(GameObject))
            return Find(s);
        if (typeof(Component).IsAssignableFrom(t))
            return Find(s).GetComponent(t) ?? throw new ArgumentException("no " + t.Name + " on " + s);
        // Other parameter types, such as vectors, can't be given from the command line.
        throw new ArgumentException("can't pass " + t.Name);
    }

    /// <summary>A tap: pointer down, up and click, sent as Unity's event system does.</summary>
    private static void Click(GameObject go)
    {
        // Press sends pointer-down and returns the pressed object. Pointer-up always goes to that
        // same object.
        var e = Press(go, out var press);
        Send<IPointerUpHandler>(press, h => h.OnPointerUp(e));
        // The click is sent only if the pressed object is also the nearest click receiver from go
        // upward, as in Unity's rule. A pointer-down handler below the click handler therefore
        // blocks the click.
        if (press != null && press == Receiver<IPointerClickHandler>(go))
            Send<IPointerClickHandler>(press, h => h.OnPointerClick(e));
    }

    /// <summary>Press, begin drag, drag by (dx, dy) screen pixels in ten steps of a frame, end drag, release.</summary>
    private static void Drag(GameObject go, float dx, float dy)
    {
        // The pressed object and the drag receiver are looked up separately, so they can be
        // different objects.
        var e = Press(go, out var press);
        // A Began touch is set for one frame before any drag event.
        Finger(e, TouchPhase.Began);
        var drag = Receiver<IDragHandler>(go);
        Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
        // The drag moves in ten equal steps, so dx = 100 moves the pointer 10 px per step. Each
        // step sets a Moved touch and runs a frame before OnDrag is sent. Scripts that count
        // touches therefore see exactly one finger.
        for (int i = 0; i < 10; i++)
        {
            e.delta = new Vector2(dx / 10, dy / 10);
            e.position += e.delta;
            Finger(e, TouchPhase.Moved);
            Send<IDragHandler>(drag, h => h.OnDrag(e));
        }
        // OnEndDrag gets the final position. No click is sent after a drag.
        Send<IEndDragHandler>(drag, h => h.OnEndDrag(e));
        Send<IPointerUpHandler>(press, h => h.OnPointerUp(e));
        Finger(e, TouchPhase.Ended);
        // SetTouches with no arguments clears the touches after the Ended frame.
        EngineHost.SetTouches();
    }

    /// <summary>Two fingers around the object, 200 px apart, spreading by scale and turning by degrees over ten frames.</summary>
    private static void Pinch(GameObject go, float scale, float degrees)
    {
        // The object's world position serves as the screen point at the centre of the two fingers.
        Vector2 c = go.transform.position;
        var last = new Vector2[2];
        // Twelve frames run: i = 0 is Began with the fingers 200 px apart, i = 1 to 10 are Moved,
        // and i = 11 is Ended at the same place as i = 10 because k stops at 1.
        for (int i = 0; i <= 11; i++)
        {
            // For scale 2 and 90 degrees at i = 5: k = 0.5, d = 100 × 1.5 = 150, and a = 45°. The
            // fingers are then 300 px apart on a 45° line.
            float k = Math.Min(i, 10) / 10f, d = 100 * (1 + (scale - 1) * k), a = degrees * k * MathF.PI / 180;
            var off = new Vector2(MathF.Cos(a) * d, MathF.Sin(a) * d);
            var phase = i == 0 ? TouchPhase.Began : i > 10 ? TouchPhase.Ended : TouchPhase.Moved;
            Vector2[] p = { c - off, c + off };
            // Each finger's delta is its movement since the previous frame, and zero on the first
            // frame. A pinch sends no pointer events, only touches.
            EngineHost.SetTouches(p.Select((x, f) => new Touch { position = x, deltaPosition = i == 0 ? Vector2.zero : x - last[f], phase = phase }).ToArray());
            last = p;
            EngineHost.RunFrame();
        }
        EngineHost.SetTouches();
    }

    /// <summary>Pointer down at the object's place on screen, to the first handler from it up (or the click handler's object).</summary>
    private static PointerEventData Press(GameObject go, out GameObject press)
    {
        // The transform's world position serves as the screen position, with a click count of 1.
        Vector2 p = go.transform.position;
        var e = new PointerEventData { position = p, pressPosition = p, clickCount = 1 };
        // As in Unity, the pressed object is the nearest pointer-down receiver, or else the
        // nearest click receiver. When there is neither it is null, and Send skips it.
        press = Receiver<IPointerDownHandler>(go) ?? Receiver<IPointerClickHandler>(go);
        Send<IPointerDownHandler>(press, h => h.OnPointerDown(e));
        return e;
    }

    /// <summary>One finger where the pointer is, for a frame.</summary>
    private static void Finger(PointerEventData e, TouchPhase phase)
    {
        // Only a Moved touch carries a delta. Began and Ended touches report zero.
        EngineHost.SetTouches(new Touch { position = e.position, deltaPosition = phase == TouchPhase.Moved ? e.delta : Vector2.zero, phase = phase });
        EngineHost.RunFrame();
    }

    /// <summary>Enabled handlers on active objects only.</summary>
    private static T[] Handlers<T>(GameObject g) => g.comps.OfType<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToArray();

    /// <summary>The first object from g up with a handler of T.</summary>
    private static GameObject Receiver<T>(GameObject g)
    {
        // Walks from g up through its parents and returns the first object with a live handler of
        // T.
        for (var t = g.transform; t != null; t = t.parent)
            if (Handlers<T>(t.gameObject).Length > 0)
                return t.gameObject;
        return null;
    }

    private static void Send<T>(GameObject g, Action<T> call)
    {
        // Handlers is taken once before the loop. Each handler is checked again just before its
        // call, so one that an earlier handler disabled is skipped. A null object sends nothing.
        foreach (var h in g ? Handlers<T>(g) : new T[0])
            if (!(h is Behaviour b) || b.isActiveAndEnabled)
                EngineHost.Safe(() => call(h));
    }

    /// <summary>A line per active object: its name, what it shows, and its place where not default.</summary>
    private static void Show(GameObject g, int depth)
    {
        // Inactive and hidden objects are skipped together with all their children. The hidden
        // runners of BTween and Http are never listed.
        if (!g.activeInHierarchy || g.hideFlags == HideFlags.HideInHierarchy)
            return;
        // Each depth level indents by two spaces.
        var line = new StringBuilder(new string(' ', depth * 2) + g.name);
        foreach (var c in g.comps)
        {
            // Newlines are written as \n so that each object stays on one line. Text only shows
            // while enabled; InputField shows its text either way.
            if (c is Text text && text.enabled)
                line.Append(" \"" + text.text?.Replace("\n", "\\n") + "\"");
            else if (c is InputField field)
                line.Append(" input \"" + field.text?.Replace("\n", "\\n") + "\"");
            else if (c is Image image && image.enabled)
            {
                var s = image.sprite;
                // A named sprite prints its name, an unnamed 64x32 sprite prints [64x32], and no
                // sprite prints [].
                line.Append(" [" + (!s ? "" : s.name != "" ? s.name : s.rect.width + "x" + s.rect.height) + "]");
                if (image.color.a < 1)
                    line.Append(" alpha=" + F(image.color.a));
            }
            else if (c is CanvasRenderer r && r.texture)
                line.Append(" texture=" + r.texture.width + "x" + r.texture.height);
        }
        var t = g.transform;
        // Position shows only when not zero, and its z only when not 0.
        if (t.localPosition != Vector3.zero)
            line.Append(" pos=" + V(t.localPosition, 0));
        if (t.localEulerAngles != Vector3.zero)
            line.Append(" rot=" + (t.localEulerAngles.x == 0 && t.localEulerAngles.y == 0 ? F(t.localEulerAngles.z) : V(t.localEulerAngles, float.NaN)));
        // Scale shows only when not one, and its z only when not 1.
        if (t.localScale != Vector3.one)
            line.Append(" scale=" + V(t.localScale, 1));
        Console.WriteLine(line);
        foreach (Transform child in t)
            Show(child.gameObject, depth + 1);
    }

    /// <summary>
    /// F prints at most two decimals: 0.5 as "0.5", 1.234 as "1.23" and 2 as "2".
    /// </summary>
    private static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>(x, y), with z when it is not the default.</summary>
    private static string V(Vector3 v, float z) => "(" + F(v.x) + ", " + F(v.y) + (v.z == z ? "" : ", " + F(v.z)) + ")";
}
