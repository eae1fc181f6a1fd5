/*
 * Routes HUD updates to the energy bar, boss name, boss health bar, boss indicator and the
 * end-of-game statistics screen. The end screen runs as a coroutine: it waits, shows a win or lose
 * title and sound, then counts the elapsed time up from zero while a tick loop rises in pitch.
 * After one more second, it starts one count-up coroutine per unit type. GameManager and
 * AudioManager are fetched in Start, so methods that use them need Start to have run first.
 */
using System.Collections;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Localization;
using IxriRen.RightClick.Player;
using IxriRen.RightClick.Utils;
using UnityEngine;
using UnityEngine.UI;
namespace IxriRen.RightClick.Ui
{
    public class UiManager : MonoBehaviour
    {
        public Transform CanvasTransform;

        public Bar EnergyBar;
        public ReviveHud ReviveHud;

        [Header("End game statistic")] 
        public GameObject UiEndGameStatistic;
        public Text TextEndTitle;
        public Text TextEndTime;
        public Text[] TextUnitCounts;
        public float EndGameStatisticDelay;
        public float StatisticsLerpDuration;

        [Header("Boss UI")]
        public Text TextBossName;
        public HealthBar BossHealthBar;
        public DistanceIndicator BossIndicator;

        private GameManager GameManager;
        private AudioManager AudioManager;

        void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            AudioManager = CommonUtils.GetGameManager().AudioManager;
        }

        public void ShowEndGameStatistic(bool isWin)
        {
            StartCoroutine(DoShowEndGameStatistic(isWin));
        }

        public void SetEnergyBar(int energy)
        {
            // The cast to float makes the division fractional; for example, 30 of 120 gives 0.25
            // instead of 0.
            EnergyBar.SetValue((float) energy / Parameters.ReviveMaxEnergy);
        }

        public void AttachObjectToCanvas(GameObject attachObject)
        {
            var worldPos = attachObject.transform.position;
            // The screen point is read before reparenting. SetParent with false keeps local
            // values, so the assignment after it alone decides where the object sits on the
            // canvas.
            var screenPos = GameManager.MainCamera.WorldToScreenPoint(worldPos);

            attachObject.transform.SetParent(CanvasTransform, false);
            attachObject.transform.position = screenPos;
        }

        public void ToggleBossUi(bool isActive)
        {
            TextBossName.gameObject.SetActive(isActive);
            BossHealthBar.gameObject.SetActive(isActive);
            BossIndicator.gameObject.SetActive(isActive);
        }

        public void SetBossName(string bossName)
        {
            TextBossName.text = bossName;   
        }

        public void SetBossHealthBarValue(float value)
        {
            BossHealthBar.SetValue(value);
        }

        public void SetBossTarget(GameObject obj)
        {
            BossIndicator.SetTarget(obj);
        }

        private IEnumerator DoShowEndGameStatistic(bool isWin)
        {
            yield return new WaitForSeconds(EndGameStatisticDelay);

            if (isWin)
            {
                TextEndTitle.text = Translation.GetText("MissionComplete");
            }
            else
            {
                TextEndTitle.text = Translation.GetText("MissionFailed");
            }
            UiEndGameStatistic.SetActive(true);
            
            if (isWin)
            {
                AudioManager.PlaySfx("Gameover_win");
            }
            else
            {
                AudioManager.PlaySfx("Gameover_lose");
            }

            float initialPitch = 0.5f;

            Sound sound = AudioManager.PlayLoop("StatisticsNumber_tick", initialPitch);
            var elapsedTime = GameManager.Timer.GetTime();
            var step = 0f;
            while (step < 1f)
            {
                // Progress runs from 0 to just under 1 over StatisticsLerpDuration seconds. Pitch
                // climbs from 0.5 toward 1.5 as the shown time counts up, and the exact final time
                // is written after the loop.
                var current = Mathf.Lerp(0, elapsedTime, step);
                TextEndTime.text = GameManager.Timer.ConvertTimeToString(current);

                sound.SetPitch(initialPitch + step);

                step += Time.deltaTime / StatisticsLerpDuration;
                yield return new WaitForEndOfFrame();
            }
            TextEndTime.text = GameManager.Timer.GetTimeString();

            sound.Finish();

            yield return new WaitForSeconds(1f);

            var unitCounts = Player.Statistics.Instance.GetUnitCounts();
            // Iterates the statistics array, so TextUnitCounts needs at least as many entries.
            // Only index 0 plays the tick loop.
            for (int i = 0; i < unitCounts.Length; i++)
            {
                StartCoroutine(LerpTextNumber(TextUnitCounts[i], "x", unitCounts[i], i == 0));
            }
        }

        private IEnumerator LerpTextNumber(Text uiText, string prefix, float endNum, bool isPlaySound = false)
        {
            float initialPitch = 0.5f;
            Sound sound = null;
            if (isPlaySound)
            {
                sound = AudioManager.PlayLoop("StatisticsNumber_tick", initialPitch);
            }

            var step = 0f;
            while (step < 1f)
            {
                // The count is floored, so it stays below endNum until the loop ends and the final
                // assignment writes the exact number.
                int num = Mathf.FloorToInt(Mathf.Lerp(0, endNum, step));
                uiText.text = $"{prefix}{num}";

                if (sound != null)
                {
                    sound.SetPitch(initialPitch + step);
                }

                step += Time.deltaTime / StatisticsLerpDuration;
                yield return new WaitForEndOfFrame();
            }
            uiText.text = $"{prefix}{endNum}";

            sound?.Finish();
        }
    }
} // End of namespace.
