// Stands in for Unity's scene and prefab files (JSON layouts in their place) and for Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine;

/// <summary>Builds objects from a layout: a JSON object per GameObject (a scene file is an array of roots).</summary>
internal static class Layout
{
    private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static List<GameObject> Build(string json, bool asset)
    {
        var node = JsonNode.Parse(json);
        var sets = new List<(Component, JsonObject)>();
        EngineHost.building++;
        try
        {
            var tops = (node as JsonArray ?? new JsonArray(node)).Select(n => Make(n.AsObject(), null, asset, sets)).ToList();
            foreach (var (c, j) in sets)
                foreach (var kv in j.Where(kv => kv.Key != "type"))
                    Set(c, kv.Key, kv.Value, tops);
            return tops;
        }
        finally
        {
            EngineHost.building--;
        }
    }

    private static GameObject Make(JsonObject j, Transform parent, bool asset, List<(Component, JsonObject)> sets)
    {
        var g = new GameObject((string)j["name"] ?? "GameObject", asset) { self = j["active"]?.GetValue<bool>() ?? true };
        if (parent != null)
            EngineHost.Link(g, parent);
        foreach (var cj in (j["components"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            string name = (string)cj["type"];
            Component c = name == "Transform" || name == "RectTransform" ? g.transform : null;
            if (c == null && EngineHost.FindType(name, typeof(Component)) is Type type)
                g.Attach(c = (Component)Activator.CreateInstance(type));
            if (c == null)
                Debug.LogError("Layout: unknown component type " + name + " on " + g.name);
            else
                sets.Add((c, cj));
        }
        foreach (var cj in (j["children"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            Make(cj, g.transform, asset, sets);
        return g;
    }

    private static void Set(Component c, string key, JsonNode value, List<GameObject> tops)
    {
        try
        {
            var p = c.GetType().GetProperty(key, All);
            FieldInfo f = null;
            for (var t = c.GetType(); p == null && f == null && t != null; t = t.BaseType)
                f = t.GetField(key, All | BindingFlags.DeclaredOnly);
            if (p == null && f == null)
                throw new MissingFieldException("no such field");
            object v = Convert(value, p?.PropertyType ?? f.FieldType, tops);
            if (p != null)
                p.SetValue(c, v);
            else
                f.SetValue(c, v);
        }
        catch (Exception e)
        {
            Debug.LogError("Layout: " + c.GetType().Name + "." + key + " on " + c.name + ": " + e.Message);
        }
    }

    /// <summary>A JSON value as type t: numbers, text, [x, y(, z)], [r, g, b(, a)], object paths, Resources paths, arrays.</summary>
    private static object Convert(JsonNode v, Type t, List<GameObject> tops)
    {
        if (v == null)
            return null;
        if (t == typeof(string))
            return v is JsonValue sv && sv.TryGetValue(out string s) ? s : v.ToJsonString();
        if (t.IsEnum)
            return v is JsonValue ev && ev.TryGetValue(out string n) ? Enum.Parse(t, n) : Enum.ToObject(t, v.GetValue<int>());
        if (t == typeof(bool))
            return v.GetValue<bool>();
        if (t.IsPrimitive)
            return System.Convert.ChangeType(v.GetValue<double>(), t);
        if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
        {
            var f = v.AsArray().Select(x => x.GetValue<float>()).Concat(new float[] { 0, 1 }).ToArray();
            return t == typeof(Vector2) ? new Vector2(f[0], f[1]) : t == typeof(Vector3) ? new Vector3(f[0], f[1], f[2])
                : (object)new Color(f[0], f[1], f[2], v.AsArray().Count > 3 ? f[3] : 1);
        }
        if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var items = v.AsArray().Select(x => Convert(x, et, tops)).ToArray();
            var array = Array.CreateInstance(et, items.Length);
            Array.Copy(items, array, items.Length);
            return t.IsArray ? array : Activator.CreateInstance(t, array);
        }
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            // A path in the same file (from a root, or from the prefab's root), else a prefab.
            string path = (string)v;
            var g = path == "" ? tops[0] : EngineHost.Find(tops, path)
                ?? EngineHost.Find(tops[0].transform.children.Select(x => x.gameObject), path)
                ?? Resources.Load(path, typeof(GameObject)) as GameObject
                ?? throw new ArgumentException("no object at " + path);
            return t == typeof(GameObject) ? g : g.GetComponent(t);
        }
        if (typeof(Object).IsAssignableFrom(t))
            return Resources.Load((string)v, t);
        throw new NotSupportedException("can't set a " + t.Name);
    }
}

/// <summary>Files under the Resources folder (UNITY_RESOURCES, default Resources beside the app); cached.</summary>
public static class Resources
{
    private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

    /// <summary>.prefab gives a GameObject asset, .png/.jpg a Texture2D or Sprite, .json/.txt a TextAsset; null when missing.</summary>
    public static Object Load(string path, Type systemTypeInstance)
    {
        var type = systemTypeInstance;
        string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES"), f;
        // Paths resolve against a folder on disk, UNITY_RESOURCES or else Resources beside the
        // app, and files are read when first asked for, whereas Unity loads Resources from assets
        // packed into the build.
        string b = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root, path ?? "");
        string Has(params string[] exts) => string.IsNullOrEmpty(path) ? null : exts.Select(e => b + e).FirstOrDefault(File.Exists);
        if (type.IsAssignableFrom(typeof(GameObject)) && (f = Has(".prefab")) != null)
            return Cached(f, f, () => Layout.Build(File.ReadAllText(f), true)[0]);
        if ((type == typeof(Sprite) || type.IsAssignableFrom(typeof(Texture2D))) && (f = Has(".png", ".jpg", ".jpeg")) != null)
        {
            var tex = (Texture2D)Cached(f, f, () =>
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(File.ReadAllBytes(f));
                return t;
            });
            // Any image here can come back as a Sprite covering the whole texture with its pivot
            // at the centre, while Unity gives a Sprite only for a texture imported as one.
            return type != typeof(Sprite) ? tex : Cached(f + "|Sprite", f, () => Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
        }
        if (type.IsAssignableFrom(typeof(TextAsset)) && (f = Has(".json", ".txt", ".bytes")) != null)
            return Cached(f, f, () => new TextAsset(File.ReadAllText(f)));
        return null;
    }

    private static Object Cached(string key, string file, Func<Object> make)
    {
        if (!cache.TryGetValue(key, out var o))
        {
            cache[key] = o = make();
            o.name = Path.GetFileNameWithoutExtension(file);
        }
        return o;
    }

    /// <summary>
    /// This stub frees nothing and returns an operation that is already done, whereas Unity unloads
    /// unreferenced assets in the background.
    /// </summary>
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
}
