/*
 * Keeps one SettingsObject in a static field and creates it lazily from PlayerPrefs the first time
 * Current is read, using defaults for any missing key. Edits to that object, or a replacement set
 * through SetSettings or ResetDefault, stay in memory until Save writes all five values and
 * flushes PlayerPrefs. Refresh applies the current volume and language to the scene separately
 * from saving.
 */
using IxriRen.RightClick.Localization;
using IxriRen.RightClick.Utils;
using UnityEngine;

namespace IxriRen.RightClick.Core
{
    /// <summary>
    /// In the order that Translation indexes its texts.
    /// </summary>
    public enum Languages
    {
        /// <summary>
        /// Languages are stored in PlayerPrefs as ints, so reordering or inserting members would
        /// change what an already saved value means.
        /// </summary>
        English,
        Spanish,
        ChineseTraditional,
        ChineseSimplified,
    }

    public class SettingsObject
    {
        public float MasterVolume;
        public float BgmVolume;
        public float SfxVolume;
        public Languages Language;
        public bool IsShowTutorial;
    }

    /// <summary>
    /// The player's settings, kept in PlayerPrefs; loaded on first use.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// This field is null until Load, SetSettings or ResetDefault fills it. Passing null to
        /// SetSettings makes the next read of Current load from PlayerPrefs again.
        /// </summary>
        private static SettingsObject CurrentSettings;

        public static SettingsObject Current
        {
            get
            {
                if (CurrentSettings == null)
                {
                    Load();
                }
                return CurrentSettings;
            }
        }

        /// <summary>
        /// Saved values, else the defaults.
        /// </summary>
        public static void Load()
        {
            // The defaults are built first because every PlayerPrefs read falls back to them for a
            // missing key. Building them asks Translation for the system language even when a
            // language is already saved.
            SettingsObject defaults = GetDefault();
            CurrentSettings = new SettingsObject
            {
                MasterVolume    = PlayerPrefs.GetFloat("MasterVolume", defaults.MasterVolume),
                BgmVolume       = PlayerPrefs.GetFloat("BgmVolume", defaults.BgmVolume),
                SfxVolume       = PlayerPrefs.GetFloat("SfxVolume", defaults.SfxVolume),
                Language        = (Languages)PlayerPrefs.GetInt("Language", (int)defaults.Language),
                IsShowTutorial  = PlayerPrefs.GetInt("IsShowTutorial", defaults.IsShowTutorial ? 1 : 0) == 1
            };
        }

        public static void Save()
        {
            // Save goes through Current, so saving before anything was loaded first loads the
            // stored or default values and then writes them back.
            SettingsObject s = Current;
            PlayerPrefs.SetFloat("MasterVolume", s.MasterVolume);
            PlayerPrefs.SetFloat("BgmVolume", s.BgmVolume);
            PlayerPrefs.SetFloat("SfxVolume", s.SfxVolume);
            PlayerPrefs.SetInt("Language", (int)s.Language);
            // The bool is stored as 1 or 0, and Load treats only a stored 1 as true.
            PlayerPrefs.SetInt("IsShowTutorial", s.IsShowTutorial ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static void SetSettings(SettingsObject settings)
        {
            // The reference is kept as given, so later edits to the caller's object change the
            // current settings directly. Nothing reaches PlayerPrefs until Save.
            CurrentSettings = settings;
        }

        /// <summary>
        /// Applies the current settings to the scene's sound and texts.
        /// </summary>
        public static void Refresh()
        {
            CommonUtils.GetGameManager().AudioManager.RefreshVolume();
            Translation.RefreshTextInScene();
        }

        public static void ResetDefault()
        {
            // The reset happens only in memory. Stored values stay in PlayerPrefs until Save
            // overwrites them.
            CurrentSettings = GetDefault();
        }

        private static SettingsObject GetDefault()
        {
            return new SettingsObject
            {
                MasterVolume    = 1f,
                BgmVolume       = 0.5f,
                SfxVolume       = 1f,
                Language        = Translation.DetectSystemLanguage(),
                IsShowTutorial  = true
            };
        }
    }
}
