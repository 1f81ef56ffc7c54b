// Stands in for Unity's player loop: frames, the script life cycle, coroutines, Invoke, destroys, scene
// loads, SendMessage and Instantiate. The player drives it and feeds it input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine;

/// <summary>The host's entry points: load a scene, run frames, find objects, feed input.</summary>
public static class EngineHost
{
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<(MonoBehaviour m, string name, float due)> invokes = new List<(MonoBehaviour, string, float)>();
    internal static readonly List<Object> doomed = new List<Object>();
    internal static readonly Queue<(string obj, string method, string text)> messages = new Queue<(string, string, string)>();
    internal static int building;
    private static (string name, AsyncOperation op)? nextScene;
    private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Where the Name.json scene layouts are (Scenes beside the app by default).</summary>
    public static string ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");

    public static bool QuitRequested { get; internal set; }

    /// <summary>Messages, Starts, coroutines, invokes, destroys, a scene load or a download still to come.</summary>
    public static bool Pending => messages.Count + doomed.Count + invokes.Count + coroutines.Count > 0 || nextScene != null
        || WWW.InFlight || scripts.Any(m => !m.started && m.isActiveAndEnabled);

    internal static IEnumerable<GameObject> Active() => roots.ToArray().SelectMany(r => r.Tree(false));

    /// <summary>Builds a scene now; its active scripts get Awake and OnEnable.</summary>
    public static void LoadScene(string name)
    {
        string file = Path.Combine(ScenesFolder, name + ".json");
        if (!File.Exists(file))
            Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file);
        else
            Layout.Build(File.ReadAllText(file), false).ForEach(Refresh);
    }

    internal static void RequestScene(string name, AsyncOperation op) => nextScene = (name, op);

    /// <summary>A frame: messages, Starts, Update, coroutines, invokes, LateUpdate, end of frame, destroys, scene change.</summary>
    public static void RunFrame()
    {
        Time.frameCount++;
        while (messages.TryDequeue(out var msg))
        {
            var go = GameObject.Find(msg.obj);
            if (go)
                go.SendMessage(msg.method, msg.text);
            else
                Debug.LogError("UnitySendMessage: object " + msg.obj + " not found");
        }
        MonoBehaviour[] due;
        while ((due = scripts.Where(m => !m.started && m.isActiveAndEnabled).ToArray()).Length > 0)
            foreach (var m in due.Where(m => !m.started))
            {
                m.started = true;
                Call(m, "Start");
            }
        Each("Update");
        Resume(false);
        foreach (var i in invokes.Where(i => i.due <= Time.time + 1e-4f).ToArray())
        {
            invokes.Remove(i);
            if (Method(i.m.GetType(), i.name) == null)
                Debug.LogError("Trying to Invoke method: " + i.m.GetType().Name + "." + i.name + " couldn't be called.");
            Call(i.m, i.name);
        }
        Each("LateUpdate");
        Resume(true);
        Sweep();
        if (nextScene is var (name, op))
        {
            nextScene = null;
            roots.Where(r => !r.keep).ToList().ForEach(Kill);
            Sweep();
            LoadScene(name);
            if (op != null)
                op.isDone = true;
        }
        Input.down.Clear();
    }

    /// <summary>Runs frames for seconds of game time, or until nothing is pending (at least one frame).</summary>
    public static void Run(float seconds = 10, bool untilIdle = true)
    {
        float end = Time.time + seconds - 1e-4f;
        do
        {
            // Only a wait for a download sleeps; otherwise frames run as fast as they can.
            if (WWW.InFlight)
                Thread.Sleep(15);
            RunFrame();
        }
        while (!QuitRequested && (Pending || !untilIdle) && Time.time < end);
    }

    private static void Each(string message)
    {
        foreach (var m in scripts.ToArray())
            if (m.started && m.isActiveAndEnabled)
                Call(m, message);
    }

    private static void Sweep()
    {
        for (; doomed.Count > 0; doomed.RemoveAt(0))
            Kill(doomed[0]);
    }

    internal static void Refresh(GameObject go)
    {
        go.comps.ToList().ForEach(Refresh);
        go.transform.children.ToList().ForEach(t => Refresh(t.gameObject));
    }

    internal static void Refresh(Component c)
    {
        if (building > 0 || !(c is MonoBehaviour m) || m.destroyed)
            return;
        if (m.gameObject.activeInHierarchy && !m.awoken)
        {
            m.awoken = true;
            scripts.Add(m);
            Call(m, "Awake");
        }
        bool on = m.gameObject.activeInHierarchy && !m.destroyed;
        if (!on)
            StopAll(m);
        if (m.awoken && m.live != (on && m.enabled))
        {
            m.live = !m.live;
            Call(m, m.live ? "OnEnable" : "OnDisable");
        }
    }

    private static void Kill(Object o)
    {
        // Destroying a Transform is silently ignored here. Unity refuses it with an error message.
        if (!o || o is Transform)
            return;
        if (o is Component c)
        {
            KillComponent(c);
            c.gameObject.comps.Remove(c);
            return;
        }
        var tree = (o as GameObject)?.Tree(true).ToArray() ?? new GameObject[0];
        tree.SelectMany(x => x.comps).ToList().ForEach(KillComponent);
        foreach (var x in tree)
            x.destroyed = true;
        o.destroyed = true;
        if (o is GameObject g)
        {
            g.transform._parent?.children.Remove(g.transform);
            roots.Remove(g);
        }
    }

    private static void KillComponent(Component c)
    {
        if (c is MonoBehaviour m)
        {
            if (m.live)
            {
                m.live = false;
                Call(m, "OnDisable");
            }
            if (m.awoken)
                Call(m, "OnDestroy");
            scripts.Remove(m);
            StopAll(m);
            invokes.RemoveAll(i => i.m == m);
        }
        c.destroyed = true;
    }

    private static MethodInfo Method(Type type, string name)
    {
        if (!methods.TryGetValue((type, name), out var mi))
        {
            for (var t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                mi = t.GetMethod(name, All | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[(type, name)] = mi;
        }
        return mi;
    }

    private static void Call(MonoBehaviour m, string name)
    {
        var mi = Method(m.GetType(), name);
        if (mi != null)
            Safe(() => mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null));
    }

    internal static void Safe(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            LogException(e);
        }
    }

    internal static void LogException(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null)
            e = e.InnerException;
        var (type, where) = (e.TargetSite?.DeclaringType, e.TargetSite?.Name);
        if (type != null && type.Name.StartsWith("<"))
            (type, where) = (type.DeclaringType, type.Name[1..type.Name.IndexOf('>')]);
        Debug.LogError(e.GetType().Name + ": " + e.Message + (type == null ? "" : " (in " + type.Name + "." + where + ")"));
    }

    internal static Coroutine StartCo(MonoBehaviour m, IEnumerator routine)
    {
        if (!m.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = m };
        c.stack.Push(routine);
        coroutines.Add(c);
        Step(c);
        return c;
    }

    internal static void StopAll(MonoBehaviour m)
    {
        foreach (var c in coroutines.Where(c => c.owner == m).ToArray())
            Finish(c);
    }

    private static void Finish(Coroutine c)
    {
        c.done = true;
        coroutines.Remove(c);
    }

    private static void Step(Coroutine c)
    {
        while (!c.done)
        {
            var e = c.stack.Count > 0 ? c.stack.Peek() : null;
            bool more = false;
            try
            {
                more = e != null && e.MoveNext();
            }
            catch (Exception x)
            {
                LogException(x);
                e = null;
            }
            if (e == null)
                Finish(c);
            else if (!more)
                c.stack.Pop();
            else if (e.Current is IEnumerator inner)
                c.stack.Push(inner);
            else
            {
                (c.wait, c.frame) = (e.Current, Time.frameCount);
                c.until = Time.time + (e.Current is WaitForSeconds w ? w.seconds : 0);
                return;
            }
        }
    }

    /// <summary>Steps the coroutines that are ready: WaitForEndOfFrame at the end of the frame, the rest from the next frame on.</summary>
    private static void Resume(bool endOfFrame)
    {
        foreach (var c in coroutines.ToArray())
            if (!c.done && (c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && Time.frameCount > c.frame && c.wait switch
            {
                WaitForSeconds _ => Time.time >= c.until - 1e-4f,
                WWW w => w.isDone,
                AsyncOperation a => a.isDone,
                Coroutine o => o.done,
                _ => true
            }))
                Step(c);
    }

    /// <summary>The object at a path of names from a scene root; "name[2]" is the third of that name.</summary>
    public static GameObject Find(string path) => Find(roots, path);

    internal static GameObject Find(IEnumerable<GameObject> level, string path)
    {
        GameObject cur = null;
        foreach (string seg in path.Split('/'))
        {
            int b = seg.EndsWith("]") ? seg.LastIndexOf('[') : -1;
            string n = b < 0 ? seg : seg.Substring(0, b);
            cur = level.Where(g => g.name == n).ElementAtOrDefault(b < 0 ? 0 : int.Parse(seg[(b + 1)..^1]));
            if (cur == null)
                return null;
            level = cur.transform.children.Select(t => t.gameObject).ToArray();
        }
        return cur;
    }

    internal static Type FindType(string name, Type baseType)
    {
        string key = name + "|" + baseType;
        if (!types.TryGetValue(key, out var type))
            types[key] = type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
                .SelectMany(a => a.GetTypes())
                .Where(t => (t.FullName == name || t.Name == name) && (baseType == null || baseType.IsAssignableFrom(t)))
                .OrderBy(t => (t.FullName == name ? 0 : 2) + (t.Assembly == typeof(Object).Assembly ? 1 : 0))
                .FirstOrDefault();
        return type;
    }

    /// <summary>SendMessage: each script's method of that name whose parameters fit (none, or one taking value).</summary>
    internal static void Send(GameObject go, string name, object value)
    {
        bool received = false;
        foreach (var c in go.comps.OfType<MonoBehaviour>().ToArray())
        {
            var mi = c.GetType().GetMethods(All).Where(x => x.Name == name)
                .Select(x => (x, p: x.GetParameters()))
                .Where(x => x.p.Length == 0 || x.p.Length == 1 && (value == null ? !x.p[0].ParameterType.IsValueType : x.p[0].ParameterType.IsInstanceOfType(value)))
                .OrderBy(x => x.p.Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            if (mi.x == null)
                continue;
            received = true;
            Safe(() => mi.x.Invoke(c, BindingFlags.DoNotWrapExceptions, null, mi.p.Length == 0 ? null : new[] { value }, null));
        }
        if (!received)
            Debug.LogError("SendMessage " + name + " has no receiver!");
    }

    /// <summary>Instantiate: clones the hierarchy, copies engine state and serialized script fields, remaps inner references.</summary>
    internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
    {
        if (!original)
            throw new ArgumentException("The Object you want to instantiate is null.");
        var src = original as GameObject ?? (original as Component)?.gameObject;
        // Anything that is neither a GameObject nor a Component, such as a Texture2D, comes back
        // as the same instance. Unity's Instantiate returns a copy.
        if (src == null)
            return original;
        var map = new Dictionary<Object, Object>();
        building++;
        try
        {
            Copy(src, null, map);
            // Only value types, strings, engine objects and arrays or lists of them are copied.
            // Any struct is copied, even one Unity would not serialize. Fields holding
            // [Serializable] classes keep the clone's constructor values, whereas Unity copies
            // them deeply.
            foreach (var (s, d) in map.Where(p => p.Key is Component).ToArray())
                for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Copyable(f.FieldType)
                            && (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(d, Remap(f.GetValue(s), map));
        }
        finally
        {
            building--;
        }
        var root = (GameObject)map[src];
        root.name = src.name + "(Clone)";
        if (parent != null)
            root.transform.SetParent(parent, worldPositionStays);
        Refresh(root);
        return map[original];
    }

    private static void Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
    {
        var g = new GameObject(s.name) { self = s.self, hideFlags = s.hideFlags };
        if (parent != null)
            Link(g, parent);
        map[s] = g;
        map[s.transform] = g.transform;
        foreach (var c in s.comps.Where(c => !(c is Transform)))
            g.Attach((Component)(map[c] = (Component)Activator.CreateInstance(c.GetType())));
        foreach (var t in s.transform.children)
            Copy(t.gameObject, g.transform, map);
    }

    internal static void Link(GameObject g, Transform parent)
    {
        roots.Remove(g);
        g.transform._parent = parent;
        parent.children.Add(g.transform);
    }

    private static bool Copyable(Type t) => t.IsArray ? Copyable(t.GetElementType())
        : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Copyable(t.GetGenericArguments()[0])
        : t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);

    private static object Remap(object v, Dictionary<Object, Object> map)
    {
        if (v is Object o)
            return map.GetValueOrDefault(o, o);
        if (!(v is IList list))
            return v;
        var copy = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType());
        for (int i = 0; i < list.Count; i++)
            if (v is Array)
                copy[i] = Remap(list[i], map);
            else
                copy.Add(Remap(list[i], map));
        return copy;
    }

    public static void KeyDown(KeyCode key) => Input.down.Add(key);

    public static void SetTouches(params Touch[] touches) => Input.touchList = touches;
}

public class YieldInstruction
{
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal int frame;
    internal float until;
    internal bool done;
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForEndOfFrame : YieldInstruction
{
}

public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
    /// <summary>
    /// Jumps from 0 to 1 when the load finishes. Unity reports intermediate values while loading.
    /// </summary>
    public float progress => isDone ? 1 : 0;
}

public static class Time
{
    public static int frameCount { get; internal set; }
    /// <summary>
    /// A fixed 1/60 s per frame here, whatever the wall clock does. Unity measures real frame time.
    /// </summary>
    public static float deltaTime => 1 / 60f;
    /// <summary>
    /// Derived from the frame count, so 90 frames give 1.5 s. Unity's time follows real elapsed
    /// time.
    /// </summary>
    public static float time => frameCount / 60f;
}
