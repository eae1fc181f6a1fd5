// Stand-in for the game engine: the frame loop, messages, coroutines, destruction and time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Time
{
    // Kept as a double so that waits of whole frames are not lost to float rounding.
    internal static double Exact;

    public static float time => (float)Exact;
    /// <summary>
    /// Step sets this to Engine.FrameTime every frame, unlike Unity, where deltaTime is the
    /// measured duration of the last frame.
    /// </summary>
    public static float deltaTime { get; internal set; } = 0.02f;
    public static float fixedDeltaTime { get; internal set; } = 0.02f;
    public static int frameCount { get; internal set; }
}

// Stand-in only: the host drives the scene through this class.
public static class Engine
{
    public static float FrameTime = 0.02f;

    internal static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
    private static readonly List<MonoBehaviour> StartQueue = new List<MonoBehaviour>();
    private static readonly List<Object> PendingDestroys = new List<Object>();
    private static readonly List<(Object Target, double Due)> DelayedDestroys = new List<(Object, double)>();
    private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
    private static bool CoroutinePhasePassed;

    // A fresh empty scene. Objects of the old scene test false from now on.
    public static void Reset()
    {
        foreach (GameObject go in Objects)
        {
            go.IsDestroyed = true;
            foreach (Component c in go.Components) c.IsDestroyed = true;
        }
        Objects.Clear();
        Coroutines.Clear();
        StartQueue.Clear();
        PendingDestroys.Clear();
        DelayedDestroys.Clear();
        CoroutinePhasePassed = false;
        Time.Exact = 0.0;
        Time.frameCount = 0;
        Time.deltaTime = Time.fixedDeltaTime = FrameTime;
        Input.Reset();
        Physics2D.Reset();
        AudioSource.Log.Clear();
        Cursor.Reset();
    }

    // The object and its children become an asset outside the scene.
    public static void MarkPrefab(GameObject go) => go.IsPrefabRoot = true;

    public static void Step()
    {
        Time.deltaTime = Time.fixedDeltaTime = FrameTime;
        Time.Exact += FrameTime;
        Time.frameCount++;
        CoroutinePhasePassed = false;

        RunStarts();
        // Here FixedUpdate and the physics step run exactly once per frame, with fixedDeltaTime
        // set to the frame time. Unity runs them zero or more times per frame on its own fixed
        // timestep.
        Broadcast("FixedUpdate");
        Physics2D.Simulate();
        // No LateUpdate is sent after Update, unlike Unity, which calls it on every enabled
        // behaviour each frame.
        Broadcast("Update");
        RunCoroutines();
        RunDestroys();
        Input.EndFrame();
    }

    // Active in the hierarchy, in the scene (not a prefab) and not destroyed; when running is
    // set, also not waiting to be destroyed.
    internal static bool IsLive(GameObject go, bool running)
    {
        for (Transform t = go.transform; t is not null; t = t.Parent)
        {
            GameObject g = t.gameObject;
            if (g.IsDestroyed || !g.ActiveSelf || g.IsPrefabRoot || (running && g.DestroyPending)) return false;
        }
        return true;
    }

    internal static bool IsRunning(Component c) => !c.DestroyPending && !c.IsDestroyed && IsLive(c.Owner, true);

    internal static void LiveChanged(GameObject go, bool wasLive)
    {
        bool live = IsLive(go, false);
        if (live && !wasLive) Activate(go);
        else if (!live && wasLive) Deactivate(go);
    }

    private static void Activate(GameObject go)
    {
        // Components added meanwhile were woken by AddComponent.
        int count = go.Components.Count;
        for (int i = 0; i < count; i++)
        {
            if (go.Components[i] is MonoBehaviour mb && IsLive(go, false)) Wake(mb);
        }
        foreach (Transform child in go.transform.Children.ToArray())
        {
            if (IsLive(child.gameObject, false)) Activate(child.gameObject);
        }
    }

    private static void Deactivate(GameObject go)
    {
        foreach (Component c in go.Components.ToArray())
        {
            if (!(c is MonoBehaviour mb)) continue;
            if (mb.Enabled && mb.Awoken) Send(mb, "OnDisable");
            mb.StopAllCoroutines();
        }
        foreach (Transform child in go.transform.Children.ToArray())
        {
            if (child.gameObject.ActiveSelf) Deactivate(child.gameObject);
        }
    }

    // Awake the first time, then OnEnable when enabled.
    internal static void Wake(MonoBehaviour mb)
    {
        if (!mb.Awoken)
        {
            mb.Awoken = true;
            Send(mb, "Awake");
        }
        if (mb.Enabled && !mb.IsDestroyed && IsLive(mb.Owner, false))
        {
            Send(mb, "OnEnable");
            QueueStart(mb);
        }
    }

    internal static void QueueStart(MonoBehaviour mb)
    {
        if (!mb.Started) StartQueue.Add(mb);
    }

    internal static void Send(MonoBehaviour mb, string message, Collider2D other = null)
    {
        MethodInfo method = FindMethod(mb.GetType(), message, other is object);
        if (method == null) return;
        object[] args = other is object ? new object[] { other } : null;
        method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    // The most derived declaration wins, private ones included.
    private static MethodInfo FindMethod(Type type, string name, bool withCollider)
    {
        if (Methods.TryGetValue((type, name), out MethodInfo found)) return found;
        Type[] args = withCollider ? new[] { typeof(Collider2D) } : Type.EmptyTypes;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
            BindingFlags.DeclaredOnly;
        for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
        found = t.GetMethod(name, flags, null, args, null);
        Methods[(type, name)] = found;
        return found;
    }

    private static void RunStarts()
    {
        while (StartQueue.Count > 0)
        {
            MonoBehaviour[] batch = StartQueue.ToArray();
            StartQueue.Clear();
            foreach (MonoBehaviour mb in batch)
            {
                if (mb.Started || !mb.Enabled || !IsRunning(mb)) continue;
                mb.Started = true;
                Send(mb, "Start");
            }
        }
    }

    // Objects and components are only removed at the end of the frame, so counting up to the
    // counts taken here skips only those added during the loop.
    private static void Broadcast(string message)
    {
        int count = Objects.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Objects[i];
            if (!IsLive(go, true)) continue;
            List<Component> components = go.Components;
            int n = components.Count;
            for (int j = 0; j < n; j++)
            {
                if (components[j] is MonoBehaviour mb && mb.Started && mb.Enabled && IsRunning(mb)) Send(mb, message);
            }
        }
    }

    // Trigger messages go to every behaviour on the object, enabled or not.
    internal static void SendTrigger(Collider2D self, Collider2D other, string message)
    {
        GameObject go = self.Owner;
        foreach (Component c in go.Components.ToArray())
        {
            if (c is MonoBehaviour mb && IsRunning(mb)) Send(mb, message, other);
        }
    }

    internal static void Advance(Coroutine c)
    {
        if (!c.Routine.MoveNext())
        {
            c.Done = true;
            return;
        }
        object yielded = c.Routine.Current;
        if (yielded is WaitForSeconds wait)
        {
            c.ResumeTime = Time.Exact + wait.Seconds;
            c.ResumeFrame = 0;
        }
        else
        {
            c.ResumeTime = 0f;
            // A WaitForEndOfFrame yielded after this frame's coroutine phase has run resumes in
            // the next frame here. In Unity it resumes at the end of the same frame, after
            // rendering.
            bool thisFrame = yielded is WaitForEndOfFrame && !CoroutinePhasePassed;
            c.ResumeFrame = thisFrame ? Time.frameCount : Time.frameCount + 1;
        }
    }

    private static bool IsDue(double due) => Time.Exact + 1e-6 >= due;

    private static void RunCoroutines()
    {
        CoroutinePhasePassed = true;
        foreach (Coroutine c in Coroutines.ToArray())
        {
            if (c.Done || !IsRunning(c.Owner)) continue;
            if (Time.frameCount >= c.ResumeFrame && IsDue(c.ResumeTime)) Advance(c);
        }
        Coroutines.RemoveAll(c => c.Done || c.Owner.IsDestroyed);
    }

    internal static void Destroy(Object obj, float delay)
    {
        if (obj is null || obj.IsDestroyed) return;
        if (delay > 0f)
        {
            DelayedDestroys.Add((obj, Time.Exact + delay));
            return;
        }
        obj.DestroyPending = true;
        PendingDestroys.Add(obj);
    }

    private static void RunDestroys()
    {
        foreach ((Object target, double due) in DelayedDestroys.ToArray())
        {
            if (IsDue(due)) Destroy(target, 0f);
        }
        DelayedDestroys.RemoveAll(d => IsDue(d.Due));

        while (PendingDestroys.Count > 0)
        {
            Object[] batch = PendingDestroys.ToArray();
            PendingDestroys.Clear();
            foreach (Object obj in batch)
            {
                if (!obj.IsDestroyed) DestroyNow(obj);
            }
        }
        Objects.RemoveAll(go => go.IsDestroyed);
        Coroutines.RemoveAll(c => c.Done || c.Owner.IsDestroyed);
    }

    private static void DestroyNow(Object obj)
    {
        if (obj is Component component)
        {
            if (component is MonoBehaviour mb) Retire(mb, IsLive(component.Owner, false));
            component.IsDestroyed = true;
            component.Owner.Components.Remove(component);
            return;
        }
        if (!(obj is GameObject root))
        {
            obj.IsDestroyed = true;
            return;
        }

        var all = new List<GameObject>();
        Gather(root, all);
        foreach (GameObject go in all)
        {
            bool wasLive = IsLive(go, false);
            foreach (Component c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb) Retire(mb, wasLive);
            }
        }
        foreach (GameObject go in all)
        {
            go.IsDestroyed = true;
            foreach (Component c in go.Components) c.IsDestroyed = true;
        }
        root.transform.Parent?.Children.Remove(root.transform);
    }

    private static void Retire(MonoBehaviour mb, bool wasLive)
    {
        if (wasLive && mb.Enabled && mb.Awoken) Send(mb, "OnDisable");
        if (mb.Awoken) Send(mb, "OnDestroy");
    }

    private static void Gather(GameObject go, List<GameObject> all)
    {
        all.Add(go);
        foreach (Transform child in go.transform.Children) Gather(child.gameObject, all);
    }
}
