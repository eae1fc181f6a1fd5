using System;
using UnityEngine;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.ProcGen
{
    // responsible for spawning a boss depending on game score,
    // track the active boss, and notify related managers surrouding boss notification and its in-game statistics (e.g. next goal, difficulty multiplier)
    public class BossGenerator : MonoBehaviour
    {
        /// <summary>
        /// Score at which the first boss appears; each spawn adds ScoreGoalInterval, so with 100
        /// and 50 bosses come at 100, 150, 200.
        /// </summary>
        public int InitialScoreGoal;
        public int ScoreGoalInterval;
        /// <summary>
        /// DifficultyMultiplier grows by this per boss but is not read in this class.
        /// </summary>
        public float MultiplierIncrement;
        public Node NodePrefab;
        public Unit[] BossPrefabs;

        [Header("Boss name generation")]
        public string[] Adjectives;
        public string[] FirstNames;

        private GameManager GameManager;
        private int NextScoreGoal;
        private float DifficultyMultiplier;
        private Unit Boss;

        // get global references
        private void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            NextScoreGoal = InitialScoreGoal;
            DifficultyMultiplier = 1f;
        }

        // check for boss destroy or boss spawn, controlled by game's score
        private void Update()
        {
            UpdateBossDestroy();
            UpdateBossSpawn();

            if (Boss)
            {
                GameManager.UiManager.SetBossHealthBarValue((float)Boss.Health / Boss.MaxHealth);
            }
        }

        // if we have generated boss, spawn condition is that the game score reaches the next score goal
        // after each spawn, adjust the next score goal, so that we spawn a different & stronger boss according to the score
        private void UpdateBossSpawn()
        {
            // While a boss is alive the goal does not advance, so a score passing several goals
            // still yields one boss at a time.
            if (GameManager.Score >= NextScoreGoal)
            {
                // if there's already an active boss, don't spawn new boss
                if (Boss)
                {
                    return;
                }

                SpawnBoss();
                SetNextScoreGoal();
            }
        }

        // check for active boss and destroy when its done
        private void UpdateBossDestroy()
        {
            // The boss object is destroyed once it reports dead; the Boss reference then becomes
            // null in Unity terms and allows the next spawn.
            if (Boss && !Boss.IsAlive)
            {
                Destroy(Boss.gameObject);
                GameManager.UiManager.ToggleBossUi(false);
            }
        }

        // spawns a new boss inside the map, at a random position chosen by map generator
        private void SpawnBoss()
        {
            // acquire a random spawn position from map generator
            Vector3 pos = GameManager.MapGenerator.GenerateRandomPositionOnMap();

            // The boss is registered to its own node and marked as spawned, so the node does not
            // spawn its usual units.
            Node node = Instantiate(NodePrefab, pos, Quaternion.identity);

            // Make boss random from list
            int index = UnityEngine.Random.Range(0, BossPrefabs.Length);
            Unit boss = BossPrefabs[index];

            Boss = Instantiate(boss, pos, Quaternion.identity);
            node.RegisterUnit(Boss);
            node.SetHasSpawned();

            // set UI
            string bossName = GetRandomBossName() + ", the " + Boss.UnitName;
            GameManager.UiManager.ToggleBossUi(true);
            GameManager.UiManager.SetBossName(bossName);
            GameManager.UiManager.SetBossTarget(Boss.gameObject);
        }

        // adjust the score goal towards next boss generation, and also updating difficulty multiplier
        private void SetNextScoreGoal()
        {
            NextScoreGoal += ScoreGoalInterval;
            DifficultyMultiplier += MultiplierIncrement;
        }

        // creates a random boss name, each time picks one of the adjectives & one of the first names
        private string GetRandomBossName()
        {
            // Both name arrays must be non-empty or indexing throws.
            string result = "";
            result += Adjectives[UnityEngine.Random.Range(0, Adjectives.Length)] + " ";
            result += FirstNames[UnityEngine.Random.Range(0, FirstNames.Length)];
            return result;
        }
    }
}
