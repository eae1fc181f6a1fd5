/*
 * Plays named sounds: one-shot effects share SfxSource, music uses BgmSource, and each PlayLoop
 * call adds its own looping AudioSource wrapped in a Sound. Clips are found by name in Clips;
 * volumes are read from Settings.Current at Start and on each later RefreshVolume call.
 */
using System;
using System.Collections.Generic;
using IxriRen.RightClick.Core;
using UnityEngine;

namespace IxriRen.RightClick.Audio
{
    /// <summary>
    /// Plays clips by name: sound effects at master x sfx volume, music at master x bgm volume.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public AudioSource BgmSource;
        public AudioSource SfxSource;
        public AudioClip[] Clips;

        /// <summary>
        /// A low-priority sound is dropped when the same one started less than this ago.
        /// </summary>
        public float LowPriorityInterval;

        private Dictionary<string, float> LastPlayTimes = new Dictionary<string, float>();

        private void Start()
        {
            RefreshVolume();
        }

        public void PlaySfx(string clipName)
        {
            SfxSource.PlayOneShot(GetClip(clipName));
            LastPlayTimes[clipName] = Time.time;
        }

        public void PlaySfxLowPriority(string clipName)
        {
            // With an interval of 0.1, a play at 1.00 s drops a low-priority call at 1.05 s but
            // lets one at 1.15 s through; a name never played always passes.
            if (LastPlayTimes.TryGetValue(clipName, out float lastTime) && Time.time - lastTime < LowPriorityInterval) return;

            PlaySfx(clipName);
        }

        public Sound PlayLoop(string clipName, float pitch)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = GetClip(clipName);
            source.loop = true;
            source.pitch = pitch;
            // The volume is copied once, and RefreshVolume changes only SfxSource and BgmSource,
            // so a running loop keeps its starting volume.
            source.volume = SfxSource.volume;
            source.Play();
            return new Sound(source);
        }

        public void RefreshVolume()
        {
            SettingsObject settings = Settings.Current;
            SfxSource.volume = settings.MasterVolume * settings.SfxVolume;
            BgmSource.volume = settings.MasterVolume * settings.BgmVolume;
        }

        private AudioClip GetClip(string clipName)
        {
            // Returns the first clip with that exact name, or null when none matches.
            return Array.Find(Clips, clip => clip.name == clipName);
        }
    }
}
