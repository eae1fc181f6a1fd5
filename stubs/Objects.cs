// Stand-in for the game engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    [NonSerialized] internal string Name;
    [NonSerialized] internal bool IsDestroyed;
    [NonSerialized] internal bool DestroyPending;

    public virtual string name { get => Name; set => Name = value; }

    // A destroyed object compares equal to null and tests false, as in the engine.
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.IsDestroyed;
        bool bNull = b is null || b.IsDestroyed;
        if (aNull || bNull) return aNull && bNull;
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.IsDestroyed;
    /// <summary>
    /// Reference identity only, so Equals(null) on a destroyed object is false here, whereas
    /// Unity's Equals, like ==, treats it as null.
    /// </summary>
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    /// <summary>
    /// The short type name is used; Unity prints the namespace-qualified name, such as
    /// UnityEngine.GameObject.
    /// </summary>
    public override string ToString() => name + " (" + GetType().Name + ")";

    public static T Instantiate<T>(T original) where T : Object =>
        Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);

    // The clone goes under parent, keeping its local position and rotation.
    public static T Instantiate<T>(T original, Transform parent) where T : Object =>
        Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        Cloner.Clone(original, null, true, position, rotation);

    public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

    public static T FindObjectOfType<T>() where T : Object
    {
        T[] found = FindObjectsOfType<T>();
        return found.Length > 0 ? found[0] : null;
    }

    // Components of active scene objects, enabled or not.
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        var result = new List<T>();
        foreach (GameObject go in Engine.Objects)
        {
            if (!Engine.IsLive(go, false)) continue;
            foreach (Component c in go.Components)
            {
                if (c is T t) result.Add(t);
            }
        }
        return result.ToArray();
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> Components = new List<Component>();
    internal bool ActiveSelf = true;
    internal bool IsPrefabRoot;

    // Passing typeof(RectTransform) gives the object a RectTransform.
    public GameObject(string name, params Type[] components)
        : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform())
    {
        foreach (Type type in components)
        {
            if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }
    }

    internal GameObject(string name, Transform t)
    {
        Name = name;
        transform = t;
        Attach(t);
        Engine.Objects.Add(this);
    }

    public Transform transform { get; }
    /// <summary>
    /// Any int is accepted here; Unity allows only layers 0 to 31.
    /// </summary>
    public int layer { get; set; }
    public bool activeSelf => ActiveSelf;

    public bool activeInHierarchy
    {
        get
        {
            for (Transform t = transform; t is not null; t = t.Parent)
            {
                if (!t.gameObject.ActiveSelf) return false;
            }
            return true;
        }
    }

    public void SetActive(bool value)
    {
        if (ActiveSelf == value) return;
        bool wasLive = Engine.IsLive(this, false);
        ActiveSelf = value;
        Engine.LiveChanged(this, wasLive);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        if (c is MonoBehaviour mb && Engine.IsLive(this, false)) Engine.Wake(mb);
        return c;
    }

    internal void Attach(Component c)
    {
        c.Owner = this;
        Components.Add(c);
    }

    public T GetComponent<T>()
    {
        foreach (Component c in Components)
        {
            if (c is T t) return t;
        }
        return default;
    }

    // Searches this object, then its children depth first; inactive objects are skipped.
    public T GetComponentInChildren<T>()
    {
        T[] found = GetComponentsInChildren<T>();
        return found.Length > 0 ? found[0] : default;
    }

    public T[] GetComponentsInChildren<T>()
    {
        var result = new List<T>();
        if (activeInHierarchy) Collect(result);
        return result.ToArray();
    }

    private void Collect<T>(List<T> result)
    {
        foreach (Component c in Components)
        {
            if (c is T t) result.Add(t);
        }
        foreach (Transform child in transform.Children)
        {
            if (child.gameObject.ActiveSelf) child.gameObject.Collect(result);
        }
    }
}

public class Component : Object
{
    [NonSerialized] internal GameObject Owner;

    public GameObject gameObject => Owner;
    public Transform transform => Owner.transform;
    public override string name { get => Owner.name; set => Owner.name = value; }

    public T GetComponent<T>() => Owner.GetComponent<T>();
    public T GetComponentInChildren<T>() => Owner.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => Owner.GetComponentsInChildren<T>();
}

public class Behaviour : Component
{
    internal bool Enabled = true;

    public bool enabled
    {
        get => Enabled;
        set
        {
            if (Enabled == value) return;
            Enabled = value;
            if (this is MonoBehaviour mb && Engine.IsLive(Owner, false))
            {
                Engine.Send(mb, value ? "OnEnable" : "OnDisable");
                if (value) Engine.QueueStart(mb);
            }
        }
    }
}

public class MonoBehaviour : Behaviour
{
    [NonSerialized] internal bool Awoken;
    [NonSerialized] internal bool Started;

    // Runs the body up to its first yield right away.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        // Nothing checks that the object is active; Unity refuses to start a coroutine on an
        // inactive game object and logs an error.
        var c = new Coroutine(this, routine);
        Engine.Coroutines.Add(c);
        Engine.Advance(c);
        return c;
    }

    /// <summary>
    /// Internal here; Unity's StopAllCoroutines is public.
    /// </summary>
    internal void StopAllCoroutines()
    {
        foreach (Coroutine c in Engine.Coroutines)
        {
            if (ReferenceEquals(c.Owner, this)) c.Done = true;
        }
    }
}

public sealed class Coroutine
{
    internal readonly MonoBehaviour Owner;
    internal readonly IEnumerator Routine;
    internal bool Done;
    internal int ResumeFrame;
    internal double ResumeTime;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        Owner = owner;
        Routine = routine;
    }
}

public sealed class WaitForSeconds
{
    internal readonly float Seconds;
    public WaitForSeconds(float seconds) { Seconds = seconds; }
}

public sealed class WaitForEndOfFrame
{
}

public class Transform : Component
{
    [NonSerialized] internal Transform Parent;
    [NonSerialized] internal List<Transform> Children = new List<Transform>();
    internal Vector3 LocalPosition;
    internal Quaternion LocalRotation = Quaternion.identity;
    internal Vector3 LocalScale = Vector3.one;

    public Vector3 localPosition { get => LocalPosition; set => LocalPosition = value; }
    public Vector3 localScale { get => LocalScale; set => LocalScale = value; }

    public Vector3 position
    {
        get => Parent is null ? LocalPosition : Parent.TransformPoint(LocalPosition);
        set => LocalPosition = Parent is null ? value : Parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => Parent is null ? LocalRotation : Parent.rotation * LocalRotation;
        set => LocalRotation = Parent is null ? value : Quaternion.Inverse(Parent.rotation) * value;
    }

    // Scale composed componentwise through the parents; rotation is ignored.
    public Vector3 lossyScale => Parent is null ? LocalScale : Vector3.Scale(Parent.lossyScale, LocalScale);

    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    /// <summary>
    /// Read-only here; in Unity, assigning parent reparents the transform while keeping its world
    /// position.
    /// </summary>
    public Transform parent => Parent;

    internal Vector3 TransformPoint(Vector3 p)
    {
        Vector3 q = LocalPosition + LocalRotation * Vector3.Scale(LocalScale, p);
        return Parent is null ? q : Parent.TransformPoint(q);
    }

    internal Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 q = Parent is null ? p : Parent.InverseTransformPoint(p);
        Vector3 r = Quaternion.Inverse(LocalRotation) * (q - LocalPosition);
        return new Vector3(r.x / LocalScale.x, r.y / LocalScale.y, r.z / LocalScale.z);
    }

    // Moves along the object's own axes.
    public void Translate(Vector3 translation) => position += rotation * translation;

    // Turns about an axis given in the object's own axes.
    public void Rotate(Vector3 axis, float angle) => LocalRotation = LocalRotation * Quaternion.AngleAxis(angle, axis);

    public void SetParent(Transform newParent) => SetParent(newParent, true);

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        Vector3 scale = lossyScale;
        bool wasLive = Engine.IsLive(Owner, false);
        Parent?.Children.Remove(this);
        Parent = newParent;
        newParent?.Children.Add(this);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
            Vector3 p = newParent is null ? Vector3.one : newParent.lossyScale;
            LocalScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
        }
        Engine.LiveChanged(Owner, wasLive);
    }
}

public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta;
}
