// Stands in for Unity's core object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FancyPlayer")]

#pragma warning disable CS0660, CS0661 // Object's == only adds "destroyed is null"

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute
{
}

public enum HideFlags
{
    None,
    HideInHierarchy
}

public enum Space
{
    /// <summary>
    /// Self is 0 here and World is absent. Unity's Space has World = 0 and Self = 1.
    /// </summary>
    Self
}

/// <summary>Base of everything the engine owns; a destroyed one equals null.</summary>
public class Object
{
    [NonSerialized] internal bool destroyed;
    [NonSerialized] private string _name;

    public virtual string name { get => _name; set => _name = value; }
    public HideFlags hideFlags { get; set; }

    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

    public static bool operator ==(Object a, Object b)
    {
        bool an = !a, bn = !b;
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj)
    {
        if (obj)
            EngineHost.doomed.Add(obj);
    }

    public static void DontDestroyOnLoad(Object obj)
    {
        var go = obj as GameObject ?? (obj as Component)?.gameObject;
        // Marks the root above a child object as kept. Unity accepts only root objects and warns
        // for others.
        if (go)
            go.Root.keep = true;
    }

    /// <summary>Clones the whole hierarchy (as a root, or under parent keeping its local layout).</summary>
    public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object
        => (T)EngineHost.Clone(original, parent, worldPositionStays);

    public static T FindObjectOfType<T>() where T : Object => EngineHost.Active().SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
}

public sealed class GameObject : Object
{
    [NonSerialized] internal readonly List<Component> comps = new List<Component>();
    [NonSerialized] internal bool self = true, asset, keep;

    public GameObject(string name = "New Game Object") : this(name, false)
    {
    }

    internal GameObject(string name, bool asset)
    {
        this.name = name;
        this.asset = asset;
        // Every object gets a RectTransform here. Unity gives plain objects a Transform.
        transform = new RectTransform();
        Attach(transform);
        if (!asset)
            EngineHost.roots.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => self;
    public bool activeInHierarchy => self && !destroyed && (transform._parent == null ? !asset : transform._parent.gameObject.activeInHierarchy);
    internal GameObject Root => transform._parent == null ? this : transform._parent.gameObject.Root;

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        self = value;
        if (was != activeInHierarchy)
            EngineHost.Refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        Attach(c);
        EngineHost.Refresh(c);
        return c;
    }

    internal void Attach(Component c)
    {
        c.gameObject = this;
        comps.Add(c);
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).FirstOrDefault();

    /// <summary>This object's or a parent's (active ones unless includeInactive).</summary>
    public T GetComponentInParent<T>(bool includeInactive = false)
    {
        for (var t = transform; t != null; t = t._parent)
        {
            var c = t.gameObject.GetComponent<T>();
            if (c != null && (includeInactive || t.gameObject.activeInHierarchy))
                return c;
        }
        return default;
    }

    internal IEnumerable<GameObject> Tree(bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy)
            yield break;
        yield return this;
        foreach (var c in transform.children.ToArray())
            foreach (var g in c.gameObject.Tree(includeInactive))
                yield return g;
    }

    public static GameObject Find(string name)
    {
        // A path may also pick an object by index, as "name[2]". Unity's GameObject.Find reads
        // that as part of a name.
        var g = name.Contains('/') ? EngineHost.Find(name) : EngineHost.Active().FirstOrDefault(g => g.name == name);
        return g && g.activeInHierarchy ? g : null;
    }

    /// <summary>Calls the method on each script here, choosing the overload that fits value.</summary>
    public void SendMessage(string methodName, object value = null) => EngineHost.Send(this, methodName, value);
}

public class Component : Object
{
    [NonSerialized] private GameObject _go;

    public GameObject gameObject { get => _go; internal set => _go = value; }
    public Transform transform => _go?.transform;
    public override string name { get => _go?.name; set => _go.name = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
}

public class Behaviour : Component
{
    private bool _enabled = true;

    public bool enabled
    {
        get => _enabled;
        set
        {
            _enabled = value;
            EngineHost.Refresh(this);
        }
    }

    public bool isActiveAndEnabled => _enabled && gameObject && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    [NonSerialized] internal bool awoken, started, live;

    /// <summary>Runs the routine to its first yield now, then as it asks.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCo(this, routine);

    public void StopAllCoroutines() => EngineHost.StopAll(this);

    public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, Time.time + time));

    public static void print(object message) => Debug.Log(message);
}
