// Stands in for Unity's Transform and RectTransform (2D: only z rotation turns world positions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    [NonSerialized] internal Transform _parent;
    [NonSerialized] internal List<Transform> children = new List<Transform>();
    private Vector3 _euler;

    internal Transform()
    {
    }

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 localEulerAngles
    {
        get => _euler;
        set => _euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
    }

    public Transform parent { get => _parent; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    /// <summary>
    /// The relativeTo argument is ignored and the angles are just added to localEulerAngles, while
    /// Unity turns about world axes when it is Space.World.
    /// </summary>
    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
    public void SetAsFirstSibling() => Move(0);
    public void SetAsLastSibling() => Move(int.MaxValue);

    private void Move(int index)
    {
        // A root transform keeps its place here, whereas Unity's sibling calls also reorder root
        // objects in the scene.
        if (_parent == null)
            return;
        _parent.children.Remove(this);
        _parent.children.Insert(Math.Min(index, _parent.children.Count), this);
    }

    public void SetParent(Transform parent) => SetParent(parent, true);

    /// <summary>With worldPositionStays the world place, scale and turn are kept.</summary>
    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 pos = position;
        float scale = WorldScale, turn = WorldTurn;
        bool was = gameObject.activeInHierarchy;
        if (_parent != null)
            _parent.children.Remove(this);
        else
            EngineHost.roots.Remove(gameObject);
        _parent = parent;
        if (parent != null)
            parent.children.Add(this);
        else if (!gameObject.asset)
            EngineHost.roots.Add(gameObject);
        if (worldPositionStays)
        {
            position = pos;
            // WorldScale follows localScale.x alone, and the kept ratio is applied to every axis,
            // so a non-uniform scale is treated as uniform, while Unity keeps the scale of each
            // axis.
            localScale = localScale * (scale / (parent ? parent.WorldScale : 1));
            localEulerAngles = new Vector3(_euler.x, _euler.y, turn - (parent ? parent.WorldTurn : 0));
        }
        if (was != gameObject.activeInHierarchy)
            EngineHost.Refresh(gameObject);
    }

    /// <summary>World position; under a screen canvas it is in screen pixels.</summary>
    public Vector3 position
    {
        get => CanvasRoot ? ToParent(Vector3.zero) : _parent == null ? localPosition : _parent.ToWorld(localPosition);
        set => localPosition = _parent == null || CanvasRoot ? value : _parent.FromWorld(value);
    }

    private Vector3 Centre => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

    private Vector3 ToParent(Vector3 p)
        => CanvasRoot ? Centre + p * Canvas.ScaleOf(this) : Turn(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z), _euler.z) + localPosition;

    private Vector3 ToWorld(Vector3 p) => _parent == null || CanvasRoot ? ToParent(p) : _parent.ToWorld(ToParent(p));

    private Vector3 FromWorld(Vector3 p)
    {
        if (CanvasRoot)
            return (p - Centre) / Canvas.ScaleOf(this);
        Vector3 q = Turn((_parent == null ? p : _parent.FromWorld(p)) - localPosition, -_euler.z);
        return new Vector3(q.x / NonZero(localScale.x), q.y / NonZero(localScale.y), q.z);
    }

    internal bool CanvasRoot => gameObject.GetComponent<Canvas>() && (_parent == null || !_parent.GetComponentInParent<Canvas>(true));
    internal float WorldScale => CanvasRoot ? Canvas.ScaleOf(this) : localScale.x * (_parent ? _parent.WorldScale : 1);
    internal float WorldTurn => CanvasRoot ? 0 : _euler.z + (_parent ? _parent.WorldTurn : 0);
    private static float Wrap(float a) => (a % 360 + 360) % 360;
    private static float NonZero(float f) => f == 0 ? 1 : f;

    private static Vector3 Turn(Vector3 v, float degrees)
    {
        float r = degrees * Mathf.Deg2Rad, c = MathF.Cos(r), s = MathF.Sin(r);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}

/// <summary>A UI transform: anchoredPosition is the local x, y (anchors at the parent's pivot).</summary>
public class RectTransform : Transform
{
    public enum Axis
    {
        Horizontal,
        Vertical
    }

    internal RectTransform()
    {
    }

    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }

    public void SetSizeWithCurrentAnchors(Axis axis, float size)
        => sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
}
