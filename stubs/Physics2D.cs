// Stand-in for the game engine: 2D bodies, colliders, trigger messages and queries (no collision response).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Rigidbody2D : Component
{
    public Vector2 velocity;
    internal bool HasMoveTarget;
    internal Vector2 MoveTarget;

    // Applied at the next physics step instead of moving by velocity.
    public void MovePosition(Vector2 position)
    {
        HasMoveTarget = true;
        MoveTarget = position;
    }
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
    public Vector2 offset;

    internal Vector2 Center => (Vector2)transform.position + (Vector2)Vector3.Scale(offset, transform.lossyScale);

    // Half size of the world box, or radius in both components for a circle.
    internal virtual Vector2 Extents => Vector2.zero;
    internal virtual bool IsCircle => false;

    // World axis-aligned box; rotation is ignored.
    public Bounds bounds => new Bounds(new Vector3(Center.x, Center.y, transform.position.z), Extents * 2f);
}

public sealed class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;

    internal override bool IsCircle => true;

    internal override Vector2 Extents
    {
        get
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }
    }
}

public sealed class BoxCollider2D : Collider2D
{
    public Vector2 size = Vector2.one;

    internal override Vector2 Extents => (Vector2)Vector3.Scale(size, Vector3.Abs(transform.lossyScale)) * 0.5f;
}

public struct RaycastHit2D
{
    internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
    {
        this.collider = collider;
        this.point = point;
        this.distance = distance;
    }

    public Collider2D collider { get; }
    public Vector2 point { get; }
    public float distance { get; }

    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public static class Physics2D
{
    public const int AllLayers = -1;

    private static readonly bool[,] Ignored = new bool[32, 32];
    private static HashSet<(Collider2D, Collider2D)> Contacts = new HashSet<(Collider2D, Collider2D)>();

    public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
    {
        Ignored[layer1, layer2] = ignore;
        Ignored[layer2, layer1] = ignore;
    }

    internal static void Reset()
    {
        Array.Clear(Ignored);
        Contacts.Clear();
    }

    /// <summary>
    /// The default mask here is all layers; in Unity the default for OverlapCircleAll, OverlapBox
    /// and Raycast is DefaultRaycastLayers, which leaves out the Ignore Raycast layer.
    /// </summary>
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
    {
        var result = new List<Collider2D>();
        foreach (Collider2D c in Colliders(layerMask))
        {
            if (OverlapsCircle(c, point, radius)) result.Add(c);
        }
        return result.ToArray();
    }

    // The angle is ignored: the box is axis-aligned.
    public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers)
    {
        foreach (Collider2D c in Colliders(layerMask))
        {
            if (OverlapsBox(c, point, size * 0.5f)) return c;
        }
        return null;
    }

    // The nearest hit; a ray starting inside a collider hits it at distance 0.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
        int layerMask = AllLayers)
    {
        Vector2 d = direction.normalized;
        var best = new RaycastHit2D();
        foreach (Collider2D c in Colliders(layerMask))
        {
            float t = c.IsCircle ? RayCircle(origin, d, c.Center, c.Extents.x) : RayBox(origin, d, c.Center, c.Extents);
            if (t >= 0f && t <= distance && (!best || t < best.distance)) best = new RaycastHit2D(c, origin + d * t, t);
        }
        return best;
    }

    // Enabled colliders on active scene objects, none waiting to be destroyed.
    private static List<Collider2D> Colliders(int layerMask)
    {
        var result = new List<Collider2D>();
        foreach (GameObject go in Engine.Objects)
        {
            if ((layerMask & (1 << go.layer)) == 0 || !Engine.IsLive(go, true)) continue;
            foreach (Component c in go.Components)
            {
                if (c is Collider2D col && col.Enabled && !col.DestroyPending) result.Add(col);
            }
        }
        return result;
    }

    // Moves the bodies, then sends trigger exits for pairs that ended and enters for new ones.
    internal static void Simulate()
    {
        // Bodies move here only by velocity or MovePosition, with no gravity or drag, while a
        // dynamic Unity Rigidbody2D falls under gravity by default.
        foreach (GameObject go in Engine.Objects)
        {
            if (!Engine.IsLive(go, true)) continue;
            foreach (Component c in go.Components)
            {
                if (!(c is Rigidbody2D body) || body.DestroyPending) continue;
                Transform t = go.transform;
                Vector3 p = t.position;
                Vector2 next = body.HasMoveTarget ? body.MoveTarget : (Vector2)p + body.velocity * Time.fixedDeltaTime;
                body.HasMoveTarget = false;
                t.position = new Vector3(next.x, next.y, p.z);
            }
        }

        List<Collider2D> all = Colliders(AllLayers);
        // Pairs keep the order of the collider list, so the same pair is the same tuple each step.
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < all.Count; i++)
        {
            for (int j = i + 1; j < all.Count; j++)
            {
                Collider2D a = all[i];
                Collider2D b = all[j];
                // Any pair on different objects with a trigger counts here, with or without a
                // Rigidbody2D; in Unity, two colliders with no Rigidbody2D on either give no
                // trigger messages.
                if (ReferenceEquals(a.Owner, b.Owner) || !a.isTrigger && !b.isTrigger) continue;
                if (!Ignored[a.Owner.layer, b.Owner.layer] && Overlaps(a, b)) now.Add((a, b));
            }
        }

        HashSet<(Collider2D, Collider2D)> previous = Contacts;
        Contacts = now;
        foreach ((Collider2D a, Collider2D b) in previous)
        {
            if (now.Contains((a, b))) continue;
            Engine.SendTrigger(a, b, "OnTriggerExit2D");
            Engine.SendTrigger(b, a, "OnTriggerExit2D");
        }
        foreach ((Collider2D a, Collider2D b) in now)
        {
            if (previous.Contains((a, b))) continue;
            Engine.SendTrigger(a, b, "OnTriggerEnter2D");
            Engine.SendTrigger(b, a, "OnTriggerEnter2D");
        }
    }

    private static bool Overlaps(Collider2D a, Collider2D b) =>
        b.IsCircle ? OverlapsCircle(a, b.Center, b.Extents.x) : OverlapsBox(a, b.Center, b.Extents);

    private static bool OverlapsCircle(Collider2D c, Vector2 point, float radius)
    {
        if (c.IsCircle)
        {
            float r = c.Extents.x + radius;
            return (c.Center - point).sqrMagnitude <= r * r;
        }
        return BoxCircle(c.Center, c.Extents, point, radius);
    }

    private static bool OverlapsBox(Collider2D c, Vector2 center, Vector2 half)
    {
        if (c.IsCircle) return BoxCircle(center, half, c.Center, c.Extents.x);
        Vector2 d = c.Center - center;
        Vector2 e = c.Extents + half;
        return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
    }

    private static bool BoxCircle(Vector2 center, Vector2 half, Vector2 point, float radius)
    {
        var closest = new Vector2(Mathf.Clamp(point.x, center.x - half.x, center.x + half.x),
            Mathf.Clamp(point.y, center.y - half.y, center.y + half.y));
        return (closest - point).sqrMagnitude <= radius * radius;
    }

    // Distance along the ray to the circle, or -1 when missed.
    private static float RayCircle(Vector2 origin, Vector2 d, Vector2 center, float radius)
    {
        Vector2 m = origin - center;
        float c = m.sqrMagnitude - radius * radius;
        if (c <= 0f) return 0f;
        float b = m.x * d.x + m.y * d.y;
        float disc = b * b - c;
        if (b > 0f || disc < 0f) return -1f;
        return -b - (float)Math.Sqrt(disc);
    }

    private static float RayBox(Vector2 origin, Vector2 d, Vector2 center, Vector2 half)
    {
        float tMin = 0f;
        float tMax = float.PositiveInfinity;
        bool hit = Slab(origin.x, d.x, center.x - half.x, center.x + half.x, ref tMin, ref tMax) &&
            Slab(origin.y, d.y, center.y - half.y, center.y + half.y, ref tMin, ref tMax);
        return hit ? tMin : -1f;
    }

    // Narrows [tMin, tMax] to where the ray lies between lo and hi on one axis.
    private static bool Slab(float o, float d, float lo, float hi, ref float tMin, ref float tMax)
    {
        if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
        float t1 = (lo - o) / d;
        float t2 = (hi - o) / d;
        tMin = Math.Max(tMin, Math.Min(t1, t2));
        tMax = Math.Min(tMax, Math.Max(t1, t2));
        return tMin <= tMax;
    }
}
