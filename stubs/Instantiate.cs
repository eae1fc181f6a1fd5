// Stand-in for the game engine: cloning of objects with their whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

internal static class Cloner
{
    private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

    internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        where T : Object
    {
        GameObject source = original is Component component ? component.Owner : (GameObject)(Object)original;
        var map = new Dictionary<Object, Object>();
        GameObject root = CloneTree(source, map);
        root.Name = source.Name + "(Clone)";
        // Built inactive, so no messages run until everything is wired.
        root.ActiveSelf = false;

        foreach (KeyValuePair<Object, Object> pair in map)
        {
            if (pair.Key is Component c) CopyFields(c, pair.Value, map);
        }

        Transform t = root.transform;
        if (parent != null)
        {
            t.Parent = parent;
            parent.Children.Add(t);
        }
        if (placed)
        {
            t.position = position;
            t.rotation = rotation;
        }
        else if (parent == null)
        {
            t.LocalPosition = source.transform.position;
            t.LocalRotation = source.transform.rotation;
        }

        root.SetActive(source.ActiveSelf);
        return (T)map[original];
    }

    private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
    {
        var t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
        var copy = new GameObject(source.Name, t) { layer = source.layer };
        copy.ActiveSelf = source.ActiveSelf;
        map[source] = copy;
        map[source.transform] = t;
        foreach (Component c in source.Components)
        {
            if (c is Transform) continue;
            var added = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.Attach(added);
            map[c] = added;
        }
        foreach (Transform child in source.transform.Children)
        {
            Transform childCopy = CloneTree(child.gameObject, map).transform;
            childCopy.Parent = t;
            t.Children.Add(childCopy);
        }
        return copy;
    }

    private static void CopyFields(Component source, Object target, Dictionary<Object, Object> map)
    {
        foreach (FieldInfo f in Fields(source.GetType()))
        f.SetValue(target, CopyValue(f.GetValue(source), map));
    }

    // The engine's own components copy all their state; the game's copy public and
    // [SerializeField] fields. [NonSerialized] fields are never copied.
    private static FieldInfo[] Fields(Type type)
    {
        if (FieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
        var list = new List<FieldInfo>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
            BindingFlags.DeclaredOnly;
        for (Type t = type; t != typeof(Object); t = t.BaseType)
        {
            bool engine = t.Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in t.GetFields(flags))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                if (!engine && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                list.Add(f);
            }
        }
        return FieldCache[type] = list.ToArray();
    }

    // References into the copied hierarchy point at the copies; arrays, lists and
    // dictionaries are copied, not shared.
    private static object CopyValue(object value, Dictionary<Object, Object> map)
    {
        switch (value)
        {
            case Object o:
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            case Array array:
                var arrayCopy = (Array)array.Clone();
                for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                return arrayCopy;
            case IList list when value.GetType().IsGenericType:
                var listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) listCopy.Add(CopyValue(item, map));
                return listCopy;
            // Copied shallowly here; Unity does not serialize dictionaries, so a Unity clone has
            // whatever its field initialiser builds.
            case IDictionary:
                return Activator.CreateInstance(value.GetType(), value);
            case UnityEventBase:
                // Listeners added at run time are not copied.
                return Activator.CreateInstance(value.GetType());
            default:
                // Other reference values, such as instances of a [Serializable] class, are shared
                // with the original here, whereas Unity gives the clone its own copy.
                return value;
        }
    }
}
