// Stand-in for the game engine: audio clips and sources (nothing is heard; started sounds are logged).
using System.Collections.Generic;

namespace UnityEngine;

public sealed class AudioClip : Object
{
    // Stand-in convenience: a clip with only a name.
    public AudioClip(string name)
    {
        Name = name;
    }
}

public sealed class AudioSource : Behaviour
{
    // Stand-in only: the clip name of every sound started, for the host to read and clear.
    public static readonly List<string> Log = new List<string>();

    public AudioClip clip;
    public bool loop;
    public float pitch = 1f;
    public float volume = 1f;
    private bool Playing;
    private int PlayFrame;

    // A looping sound plays until Stop; any other counts as playing during the frame it started.
    public bool isPlaying => Playing && (loop || PlayFrame == Time.frameCount);

    public void Play()
    {
        if (clip == null) return;
        Playing = true;
        PlayFrame = Time.frameCount;
        Log.Add(clip.name);
    }

    public void PlayOneShot(AudioClip clip)
    {
        if (clip != null) Log.Add(clip.name);
    }

    public void Stop() => Playing = false;
}
