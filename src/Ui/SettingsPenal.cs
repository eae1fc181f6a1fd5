/*
 * Binds three volume sliders, a language dropdown and a tutorial toggle to the shared settings.
 * Sliders show volumes scaled by SliderMultiplier, and the scale is divided out when values are
 * written back. The dropdown index is cast to and from the language enum.
 */
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Localization;
using UnityEngine;
using UnityEngine.UI;
namespace IxriRen.RightClick.Ui
{
    /// <summary>
    /// Loads settings when shown and saves them when hidden; every control change is pushed to the
    /// live settings at once.
    /// </summary>
    public class SettingsPenal : MonoBehaviour
    {
        [Header("UI")]
        public Slider SliderMasterVolume;
        public Slider SliderBgmVolume;
        public Slider SliderSfxVolume;
        public Dropdown DropdownLanguage;
        public Toggle ToggleTutorial;

        [Header("Properties")]
        public float SliderMultiplier;

        private void Start()
        {
            // Listeners are added in Start, which Unity runs after the first OnEnable, so the
            // first fill of the controls writes nothing back. Later re-enables do fire the
            // listeners as each control is set.
            InitializeListeners();
        }

        private void OnEnable()
        {
            Settings.Load();
            UpdateFromSettings();
        }

        private void OnDisable()
        {
            UpdateToSettings();
            Settings.Save();
        }

        public void UpdateFromSettings()
        {
            SettingsObject s = Settings.Current;
            // With a multiplier of 100, a stored volume of 0.8 shows as 80 on the slider, and
            // UpdateToSettings divides it back to 0.8.
            SliderMasterVolume.value    = s.MasterVolume    * SliderMultiplier;
            SliderBgmVolume.value       = s.BgmVolume       * SliderMultiplier;
            SliderSfxVolume.value       = s.SfxVolume       * SliderMultiplier;
            DropdownLanguage.value      = (int)s.Language;
            ToggleTutorial.isOn         = s.IsShowTutorial;
        }

        public void UpdateToSettings()
        {
            // A new object is built from the controls alone, so no value is carried over from
            // Settings.Current.
            var settings = new SettingsObject
            {
                MasterVolume    = SliderMasterVolume.value  / SliderMultiplier,
                BgmVolume       = SliderBgmVolume.value     / SliderMultiplier,
                SfxVolume       = SliderSfxVolume.value     / SliderMultiplier,
                Language        = (Languages)DropdownLanguage.value,
                IsShowTutorial  = ToggleTutorial.isOn
            };
            Settings.SetSettings(settings);
            Settings.Refresh();
        }

        public void ResetDefault()
        {
            Settings.ResetDefault();
            UpdateFromSettings();
        }

        /// <summary>
        /// Generic so one method matches the float, int and bool change events; the argument is
        /// ignored and every control is read again.
        /// </summary>
        public void OnValueChangedListener<T>(T dummy)
        {
            UpdateToSettings();
        }

        private void InitializeListeners()
        {
            SliderMasterVolume.onValueChanged.AddListener(OnValueChangedListener);
            SliderBgmVolume.onValueChanged.AddListener(OnValueChangedListener);
            SliderSfxVolume.onValueChanged.AddListener(OnValueChangedListener);
            DropdownLanguage.onValueChanged.AddListener(OnValueChangedListener);
            ToggleTutorial.onValueChanged.AddListener(OnValueChangedListener);
        }
    }
} // End of namespace.
