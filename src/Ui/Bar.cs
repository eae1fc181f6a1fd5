/*
 * Animates an Image's fill amount toward a target value at a fixed rate per second. SetValue only
 * moves the target, and Update then chases it each frame. SetValueInstant also snaps the image to
 * the value, and IsStopped reports whether the fill has caught up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Ui
{
    public class Bar : MonoBehaviour
    {
        public Image ImageBar;

        public float LerpSpeed;

        private float Value;

        private void Start()
        {
            Value = ImageBar.fillAmount;
        }

        private void Update()
        {
            UpdateFillAmount();
        }

        private void UpdateFillAmount()
        {
            var fillAmount = ImageBar.fillAmount;
            if (Mathf.Approximately(fillAmount, Value)) return;

            var speed = LerpSpeed * Time.deltaTime;
            fillAmount += (Value > fillAmount) ? speed : -speed;
            // Snaps onto the target once within one step, so the fill never overshoots. For
            // example, with target 0.5, fill 0.48 and step 0.05, the fill moves to 0.53, lands
            // within 0.05 of the target and is set to 0.5.
            if (Mathf.Abs(Value - fillAmount) < speed) fillAmount = Value;

            ImageBar.fillAmount = fillAmount;
        }

        public void SetValue(float value)
        {
            Value = value;
        }

        public void SetValueInstant(float value)
        {
            SetValue(value);
            ImageBar.fillAmount = value;
        }

        public bool IsStopped()
        {
            return Mathf.Approximately(Value, ImageBar.fillAmount);
        }
    }
} // End of namespace.
