/*
 * Sets an image's fill to a value and tints it by band: one color at or above HighValueThreshold,
 * another at or above MediumValueThreshold, and a third below both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Ui
{
    public class HealthBar : MonoBehaviour
    {
        [Header("Components")]
        public Image ImageValueBar;

        [Header("Thresholds")]
        public float MediumValueThreshold;
        public float HighValueThreshold;

        [Header("Colors")]
        public Color LowValueColor;
        public Color MediumValueColor;
        public Color HighValueColor;

        public void SetValue(float value)
        {
            ImageValueBar.fillAmount = value;
            // The high check runs first. With thresholds 0.3 and 0.7, a value of 0.5 gets the
            // medium color and 0.7 gets the high color.
            if (value >= HighValueThreshold)
            {
                ImageValueBar.color = HighValueColor;
            }
            else if (value >= MediumValueThreshold)
            {
                ImageValueBar.color = MediumValueColor;
            }
            else
            {
                ImageValueBar.color = LowValueColor;
            }
        }
    }
} // End of namespace.
