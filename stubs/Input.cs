// Stand-in for the game engine: keyboard, mouse and axis input set by the host.
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    None,
    /// <summary>
    /// Numbered from 1 here; Unity gives letters their lowercase ASCII codes.
    /// </summary>
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
}

// Down and Up are true during the next Step after the state changed.
public static class Input
{
    private static readonly HashSet<int> Buttons = new HashSet<int>();
    private static readonly HashSet<int> ButtonsDown = new HashSet<int>();
    private static readonly HashSet<int> ButtonsUp = new HashSet<int>();
    private static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
    private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

    public static Vector3 mousePosition { get; private set; }

    public static bool GetMouseButton(int button) => Buttons.Contains(button);
    public static bool GetMouseButtonDown(int button) => ButtonsDown.Contains(button);
    public static bool GetMouseButtonUp(int button) => ButtonsUp.Contains(button);
    public static bool GetKey(KeyCode key) => Keys.Contains(key);
    public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
    /// <summary>
    /// An unset axis name gives 0 in this stub, unlike Unity, which throws for axes its input
    /// manager lacks.
    /// </summary>
    public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;

    // Stand-in only: host setters.
    public static void SetMousePosition(Vector3 position) => mousePosition = position;

    public static void SetMouseButton(int button, bool pressed)
    {
        if (pressed && Buttons.Add(button)) ButtonsDown.Add(button);
        else if (!pressed && Buttons.Remove(button)) ButtonsUp.Add(button);
    }

    public static void SetKey(KeyCode key, bool pressed)
    {
        if (pressed && Keys.Add(key)) KeysDown.Add(key);
        else if (!pressed) Keys.Remove(key);
    }

    public static void SetAxis(string axisName, float value) => Axes[axisName] = value;

    internal static void EndFrame()
    {
        ButtonsDown.Clear();
        ButtonsUp.Clear();
        KeysDown.Clear();
    }

    internal static void Reset()
    {
        EndFrame();
        Buttons.Clear();
        Keys.Clear();
        Axes.Clear();
        mousePosition = Vector3.zero;
    }
}
