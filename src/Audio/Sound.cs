/*
 * Wraps a playing AudioSource so callers can change its pitch and stop it once. After Finish,
 * pitch changes are ignored and IsPlaying reports false, whatever the source itself is doing.
 */
using UnityEngine;

namespace IxriRen.RightClick.Audio
{
    public class Sound
    {
        private AudioSource Source;

        private bool HasFinished;

        public Sound(AudioSource source)
        {
            Source = source;
            HasFinished = false;
        }

        public void SetPitch(float pitch)
        {
            if (HasFinished) return;

            Source.pitch = pitch;
        }

        public bool IsPlaying() { return !HasFinished; }

        // Uninterrupted stop.
        public void Finish()
        {
            // Repeated calls return early, so the source is stopped only once.
            if (HasFinished) return;

            Source.Stop();
            HasFinished = true;
        }
    }
}
