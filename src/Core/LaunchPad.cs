/*
 * Counts living units inside the pad's trigger per node they follow: enter adds 1 and exit
 * subtracts 1, and AddNodeCounter is public so units can adjust their own count. On each Update
 * before launch, progress grows only when some counter is positive and every positive counter
 * belongs to the player node; it never goes down. Reaching 1 launches once and ends the game as a
 * win.
 */
using System.Collections.Generic;
using IxriRen.RightClick.Ui;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;
using UnityEngine;

namespace IxriRen.RightClick.Core
{
    /// <summary>
    /// Trigger area that the player's squad hacks: progress fills while only the player's units
    /// stand on it, and at full the rocket launches and the game is won.
    /// </summary>
    public class LaunchPad : MonoBehaviour
    {
        public Bar ProgressBar;
        public float HackDuration;

        [HideInInspector] public float Progress;

        private GameManager GameManager;
        /// <summary>
        /// Counts may fall to zero or below; only positive ones mean a node is present.
        /// </summary>
        private Dictionary<Node, int> NodeCounters = new Dictionary<Node, int>();
        private bool IsLaunched;

        private void Start()
        {
            GameManager = CommonUtils.GetGameManager();
        }

        private void Update()
        {
            if (IsLaunched || !IsOnlyPlayerOnPad()) return;

            // With HackDuration 5 and 1/60 s frames, each frame adds about 0.0033, and the clamp
            // stops progress at exactly 1.
            Progress = Mathf.Min(Progress + Time.deltaTime / HackDuration, 1f);
            ProgressBar.SetValue(Progress);

            if (Progress >= 1f)
            {
                LaunchRocket();
            }
        }

        // Corpses are not counted: a dying unit takes itself off through AddNodeCounter.
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit && unit.IsAlive)
            {
                AddNodeCounter(unit.NodeToFollow, 1);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            Unit unit = collision.GetComponent<Unit>();
            if (unit && unit.IsAlive)
            {
                AddNodeCounter(unit.NodeToFollow, -1);
            }
        }

        public void AddNodeCounter(Node node, int delta)
        {
            // A node seen for the first time reads 0, so the first delta creates its entry.
            NodeCounters.TryGetValue(node, out int count);
            NodeCounters[node] = count + delta;
        }

        public void LaunchRocketDebug()
        {
            LaunchRocket();
        }

        private void LaunchRocket()
        {
            IsLaunched = true;
            GameManager.SetGameover(true);
        }

        private bool IsOnlyPlayerOnPad()
        {
            bool isPlayerOnPad = false;
            foreach (KeyValuePair<Node, int> counter in NodeCounters)
            {
                if (counter.Value <= 0) continue;

                if (counter.Key != GameManager.Player.PlayerNode) return false;
                isPlayerOnPad = true;
            }
            // An empty pad returns false, so progress also needs at least one player unit present.
            return isPlayerOnPad;
        }
    }
}
