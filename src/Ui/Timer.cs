/*
 * Counts elapsed game time while active and shows it as minutes and seconds. It starts itself in
 * Start and adds scaled frame time each frame. StopTimer freezes the count without resetting it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Ui
{
    public class Timer : MonoBehaviour
    {
        public Text TextTimer;

        private bool IsActive;
        private float TimeElapsed = 0f;

        void Start()
        {
            StartTimer();
            UpdateTextUi();
        }

        void Update()
        {
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (!IsActive) return;

            TimeElapsed += Time.deltaTime;
            UpdateTextUi();
        }

        public float GetTime()
        {
            return TimeElapsed;
        }

        public string GetTimeString()
        {
            return ConvertTimeToString(TimeElapsed);
        }

        public string ConvertTimeToString(float time)
        {
            // Minutes are floored and seconds keep two decimals; for example, 125.456 seconds
            // gives 02:05.46.
            return Mathf.Floor(time / 60f).ToString("00") + ":" + (time % 60f).ToString("00.00");
        }

        public void StartTimer()
        {
            IsActive = true;
        }

        public void StopTimer()
        {
            IsActive = false;
        }

        private void UpdateTextUi()
        {
            TextTimer.text = GetTimeString();
        }
    }
} // End of namespace.
