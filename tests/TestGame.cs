using System;
using System.IO;
using Example;
using IxriRen.RightClick.Ai;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using UnityEngine;
using Xunit;

// The stand-in engine keeps its scene in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The example's scene for a test: its own settings file, and by default an empty map so that
    /// a test places the nodes, units and corpses it needs.
    /// </summary>
    public class TestGame
    {
        public readonly GameScene Scene;
        public readonly PlayerInput Input;

        public GameManager GameManager => Scene.GameManager;
        public Node PlayerNode => GameManager.Player.PlayerNode;
        public Node EnemyNodePrefab => Scene.MapGenerator.NodeWeightTuples[0].First;
        public Node NeutralNodePrefab => Scene.MapGenerator.NodeWeightTuples[1].First;

        public TestGame(bool isEmptyMap = true, bool isShowTutorial = true, int seed = 1, Action<GameScene> setup = null)
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".txt");
            Settings.ResetDefault();
            Settings.Current.IsShowTutorial = isShowTutorial;

            Scene = GameScene.Build(seed);
            Input = new PlayerInput(Scene.GameManager);
            if (isEmptyMap)
            {
                var map = Scene.MapGenerator;
                map.TotalNodes = map.NumBuilding = map.NumProp = map.NumPool = map.NumHighGrass = map.NumMist = 0;
            }
            setup?.Invoke(Scene);
            Scene.Start();
            Frames(1);
        }

        public void Frames(int count)
        {
            Input.Frames(count);
        }

        public void Seconds(float seconds)
        {
            Frames(Mathf.RoundToInt(seconds / Engine.FrameTime));
        }

        public void Command(string line)
        {
            Assert.Null(Input.Run(line));
        }

        /// <summary>
        /// A click: pressed for one frame, then released for one.
        /// </summary>
        public void Click(int button)
        {
            Command("press " + button);
            Frames(1);
            Command("release " + button);
            Frames(1);
        }

        public Node SpawnNode(Node prefab, Vector2 position, int numUnits)
        {
            Node node = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
            node.NumUnits = numUnits;
            node.SpawnUnits();
            return node;
        }

        public Unit SpawnUnit(Node node, Vector2 position)
        {
            Unit unit = ObjectPool.Instance.Spawn("Warrior", position).GetComponent<Unit>();
            node.RegisterUnit(unit);
            return unit;
        }

        /// <summary>
        /// A corpse from a neutral node that keeps one living unit far away, so the node stays. The
        /// node has no AI, which would put its units to sleep so far from the player.
        /// </summary>
        public Unit SpawnCorpse(Vector2 position)
        {
            Node node = SpawnNode(NeutralNodePrefab, new Vector2(200, 200), 1);
            UnityEngine.Object.Destroy(node.GetComponent<NodeControllerAi>());
            Unit corpse = SpawnUnit(node, position);
            Frames(1);
            corpse.Killed();
            return corpse;
        }
    }
}
