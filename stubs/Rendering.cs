// Stand-in for the game engine: screen, cameras, renderers, animators, textures and the cursor.
using System.Collections.Generic;

namespace UnityEngine;

public static class Screen
{
    public static int width { get; private set; } = 1280;
    public static int height { get; private set; } = 720;

    public static void SetResolution(int width, int height, bool fullscreen)
    {
        // The size changes at once and the fullscreen flag is ignored; in Unity the switch takes
        // effect only after the current frame.
        Screen.width = width;
        Screen.height = height;
    }
}

// Always orthographic, looking down the z axis; rotation is ignored.
public sealed class Camera : Behaviour
{
    public float orthographicSize = 5f;

    public bool orthographic { get => true; set { } }
    public float aspect => (float)Screen.width / Screen.height;

    // Bottom-left corner and full size of the view in world units.
    private Vector2 ViewMin => (Vector2)transform.position - ViewSize * 0.5f;
    private Vector2 ViewSize => new Vector2(orthographicSize * 2f * aspect, orthographicSize * 2f);

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        Vector2 min = ViewMin;
        Vector2 size = ViewSize;
        return new Vector3((position.x - min.x) / size.x, (position.y - min.y) / size.y,
            position.z - transform.position.z);
    }

    public Vector3 ViewportToScreenPoint(Vector3 position) =>
        new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);

    public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        Vector2 min = ViewMin;
        Vector2 size = ViewSize;
        return new Vector3(min.x + position.x / Screen.width * size.x, min.y + position.y / Screen.height * size.y,
            transform.position.z + position.z);
    }

    internal bool Sees(Bounds b)
    {
        Vector2 min = ViewMin;
        Vector2 max = min + ViewSize;
        return b.max.x >= min.x && b.min.x <= max.x && b.max.y >= min.y && b.min.y <= max.y;
    }
}

public class Renderer : Component
{
    public bool enabled = true;
    public int sortingOrder;
    public int sortingLayerID;

    public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

    // Enabled, in the scene and inside the view of an enabled camera of the scene.
    public bool isVisible
    {
        get
        {
            if (!enabled || IsDestroyed || !Engine.IsLive(Owner, false)) return false;
            Bounds b = bounds;
            foreach (Camera camera in FindObjectsOfType<Camera>())
            {
                if (camera.Enabled && camera.Sees(b)) return true;
            }
            return false;
        }
    }
}

public sealed class SpriteRenderer : Renderer
{
    public Color color = Color.white;
    public Vector2 size = Vector2.one;

    public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, Vector3.Abs(transform.lossyScale)));
}

public struct AnimatorStateInfo
{
    internal AnimatorStateInfo(float length) { this.length = length; }

    public float length { get; }
}

public sealed class Animator : Behaviour
{
    // Stand-in only: the length reported for the current state.
    public float StateLength = 1f;

    private Dictionary<string, object> Parameters = new Dictionary<string, object>();

    /// <summary>
    /// Any name is stored in this stub; in Unity, setting a parameter the controller does not
    /// define changes nothing and logs a warning.
    /// </summary>
    public void SetBool(string name, bool value) => Parameters[name] = value;
    public bool GetBool(string name) => Parameters.TryGetValue(name, out object v) && v is bool b && b;
    public void SetFloat(string name, float value) => Parameters[name] = value;
    public float GetFloat(string name) => Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(StateLength);

    public void Rebind() => Parameters.Clear();
}

public class Texture2D : Object
{
    /// <summary>
    /// The size is not kept here, unlike Unity, where a Texture2D reports it through width and
    /// height.
    /// </summary>
    public Texture2D(int width, int height)
    {
    }
}

public enum CursorMode
{
    Auto,
    ForceSoftware,
}

public static class Cursor
{
    // Stand-in only: what the last SetCursor call gave.
    public static Texture2D CurrentTexture { get; private set; }

    public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
    {
        CurrentTexture = texture;
    }

    internal static void Reset()
    {
        CurrentTexture = null;
    }
}
