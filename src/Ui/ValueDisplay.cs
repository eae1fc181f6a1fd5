/*
 * Mirrors a slider's value as a whole number in a text field, and writes it once in Start so the
 * text is correct before any change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Ui
{
    public class ValueDisplay : MonoBehaviour
    {
        public Text TextField;
        public Slider Slider;

        private void Start()
        {
            Slider.onValueChanged.AddListener(OnValueChangedListener);
            OnValueChangedListener(Slider.value);
        }

        private void OnValueChangedListener(float value)
        {
            TextField.text = value.ToString("0");
        }
    }
} // End of namespace.
