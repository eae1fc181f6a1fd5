/*
 * Fades a full-screen image's alpha between 0 and 1 over FadeDuration seconds, with each Fade call
 * reversing the direction and restarting the timer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Animation
{
    public class ScreenFader : MonoBehaviour
    {
        [Header("Components")]
        public Image ImageFade;
    
        [Header("Properties")]
        public float FadeDuration;

        private bool IsShowing = false;
        private float timeElapsed = 0f;
        
        private void Update()
        {
            // "Show" is fading out.
            float from = IsShowing ? 0 : 1;
            float to = IsShowing ? 1 : 0;
            Color fadeColor = ImageFade.color;
            // Lerp clamps its factor to 0..1, so the alpha holds at the end value after the
            // duration. With a duration of 2, one second after Fade switches to showing, the alpha
            // is 0.5.
            fadeColor.a = Mathf.Lerp(from, to, timeElapsed / FadeDuration);
            ImageFade.color = fadeColor;
            
            timeElapsed += Time.deltaTime;
        }
        
        public void Fade() {
            IsShowing = !IsShowing;
            timeElapsed = 0;
        }
    }
}
