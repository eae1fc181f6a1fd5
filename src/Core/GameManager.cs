/*
 * Shared hub through which other scripts reach the camera, audio, UI, map, player, launch pad and
 * timer. Score is recomputed from the player node's units on every read. SetGameover switches the
 * game into its end state at most once: it stops the timer, shows the statistics and, on a win,
 * steers the camera to the pad.
 */
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Player;
using IxriRen.RightClick.ProcGen;
using IxriRen.RightClick.Ui;
using IxriRen.RightClick.Units;
using UnityEngine;

namespace IxriRen.RightClick.Core
{
    /// <summary>
    /// Holds the scene's references and the game's end state.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        [Header("References")]
        public Camera MainCamera;
        public AudioManager AudioManager;
        public UiManager UiManager;
        public MapGenerator MapGenerator;
        public PlayerController Player;
        public LaunchPad LaunchPad;
        public Timer Timer;

        [Header("Properties")]
        public float WinOrthoSize;

        [HideInInspector] public bool IsGameover;
        [HideInInspector] public bool IsWin;

        /// <summary>
        /// The summed strength of the player's living units.
        /// </summary>
        public int Score
        {
            get
            {
                int score = 0;
                // Dead units in the list add nothing: e.g. three living warriors and one corpse at
                // 2 points each give 6.
                foreach (Unit unit in Player.PlayerNode.UnitList)
                {
                    if (unit.IsAlive)
                    {
                        score += unit.StrengthPoint;
                    }
                }
                return score;
            }
        }

        public void SetGameover(bool isWin)
        {
            // The first call decides the result; any later win or loss is ignored.
            if (IsGameover) return;

            IsGameover = true;
            IsWin = isWin;
            Timer.StopTimer();
            UiManager.ShowEndGameStatistic(isWin);

            if (isWin)
            {
                // The camera leaves the squad and closes in on the launching rocket.
                PlayerCamera playerCamera = MainCamera.GetComponent<PlayerCamera>();
                playerCamera.SetTargetPosition(LaunchPad.transform.position);
                playerCamera.SetTargetOrthoSize(WinOrthoSize);
            }
        }
    }
}
