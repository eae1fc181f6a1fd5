using UnityEngine;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Powerups;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.ProcGen
{
    // responsible for procedurally generating the map indefinitely, including generates:
    // map boundary, nodes over time, environment (buildings, goals, flora), drop energy orb
    // the procedural generation ensure no overlap of objects, using the concept of 'site' - an area of space with its specific size and offset computed by collider layer mask
    public class MapGenerator : MonoBehaviour
    {
        /// <summary>
        /// MapMin and MapMax bound every random position, including boss and orb spawns.
        /// </summary>
        public Vector2 MapMin;
        public Vector2 MapMax;

        [Header("Nodes")]
        public int TotalNodes;

        [Header("Node prefabs")]
        public NodeWeightTuple[] NodeWeightTuples;

        [Header("Powerups")]
        public int NumEnergyOrb;

        [Header("Powerup prefabs")]
        public EnergyOrb[] EnergyOrbPrefabs;

        public string[] EnergyOrbPoolNames;

        [Header("Environment")]
        public int NumBuilding;

        public int NumProp;
        public int NumPool;
        public int NumHighGrass;
        public int NumMist;

        [Header("Environment prefabs")]
        public GameObject[] BuildingPrefabs;

        public GameObject[] PropPrefabs;
        public GameObject[] PoolPrefabs;
        public GameObject[] HighGrassPrefabs;
        public GameObject[] MistPrefabs;

        private GameManager GameManager;
        private int NodeCount;
        private int EnergyOrbCount;
        private Node[] NodePrefabArray;
        private float[] NodeWeightArray;
        private Vector2 EnergyOrbSmallSize;
        private Vector2 EnergyOrbSmallOffset;

        // get global references, prepare energy orb size data before creating environment
        private void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            // This must run before any DropEnergyOrb call, which relies on the cached small-orb
            // size and offset.
            PrepareSmallOrbColliderInfo();

            // convert prefab tuple to two arrays: element prefab and element weight
            ConvertTuplesToArrays();

            // create environment, we will update node creation during update
            CreateEnvironmentObjects(BuildingPrefabs, NumBuilding);
            CreateEnvironmentObjects(PropPrefabs, NumProp);
            CreateEnvironmentObjects(PoolPrefabs, NumPool);
            // Grass and mist skip the site check, so they may overlap other objects.
            CreateEnvironmentObjects(HighGrassPrefabs, NumHighGrass, false);
            CreateEnvironmentObjects(MistPrefabs, NumMist, false);
        }

        private void Update()
        {
            // don't check for node creation on gameover or player null
            if (GameManager.IsGameover || !GameManager.Player)
            {
                return;
            }

            // if node is not max, spawn one and keep checking
            UpdateCreateNodes();
        }

        private void UpdateCreateNodes()
        {
            // Nodes are refilled in the same frame up to TotalNodes, and NotifyNodeDeath lowers
            // the count so a replacement appears next frame.
            while (NodeCount < TotalNodes)
            {
                CreateNode();
                NodeCount++;
            }
        }

        /// <summary>
        /// Not called from this class.
        /// </summary>
        private void UpdatePowerups()
        {
            while (EnergyOrbCount < NumEnergyOrb)
            {
                CreateEnergyOrb();
                EnergyOrbCount++;
            }
        }

        // notified by destroyed node - so map generator can keep track of active nodes
        public void NotifyNodeDeath()
        {
            NodeCount--;
        }

        // notified by consumed energy orbs - so the map generator can keep track of active energy orbs
        public void NotifyConsumedEnergyOrb()
        {
            EnergyOrbCount--;
        }

        // from a destroyed node, on randomly scatter number of energy material(s) that equals the total energy corresponded to node's given energy
        public void DropEnergyOrb(Vector2 position, int energy)
        {
            // how many orbs to spawn to fulfill 'energy'
            EnergyOrb smallOrb = EnergyOrbPrefabs[0];
            // Integer division drops the remainder, for example energy 25 with orbs of 10 gives 2
            // orbs; an Energy of zero on the small orb throws.
            int count = energy / smallOrb.Energy;

            // check for obstacle layer, ensure no orb drop inside obstacles
            int layerMask = Parameters.LayerMaskObstacle | Parameters.LayerMaskEnvironment;

            for (int i = 0; i < count; i++)
            {
                // random a position near node body rather than its center pivot
                Vector2 randomPos = position + UnityEngine.Random.insideUnitCircle;

                // checl for any obstable, if not clear repick a position until site is clear
                while (!CommonUtils.IsSiteClear(randomPos + EnergyOrbSmallOffset, EnergyOrbSmallSize, layerMask))
                {
                    randomPos = position + UnityEngine.Random.insideUnitCircle;
                }

                // spawn orb
                ObjectPool.Instance.Spawn(EnergyOrbPoolNames[0], randomPos);
            }
        }

        // returns a random position on the procedural map by bounding it with map boundary
        public Vector2 GenerateRandomPositionOnMap()
        {
            // Range with floats is inclusive at both ends.
            return new Vector2(UnityEngine.Random.Range(MapMin.x, MapMax.x), UnityEngine.Random.Range(MapMin.y, MapMax.y));
        }

        // spawn a node with a prefab randomly chosen from all available 'node types' by their weights
        private void CreateNode()
        {
            Vector2 position = GenerateRandomPositionOnMap();
            Node nodePrefab = RandomUtils.RandomChoose(NodePrefabArray, NodeWeightArray);
            Node nodeInstance = Instantiate(nodePrefab, position, Quaternion.identity);
            // Units are spawned right after placement; the node's site is not checked.
            nodeInstance.SpawnUnits();
        }

        // spawn energy orb on a random position in the procedual map
        private void CreateEnergyOrb()
        {
            // pick a random spawn position
            Vector2 spawnPosition = GenerateRandomPositionOnMap();

            // pick a random energy point type
            EnergyOrb orbPrefab = EnergyOrbPrefabs[UnityEngine.Random.Range(0, EnergyOrbPrefabs.Length)];

            // instantiate behind the scene
            EnergyOrb orbInstance = Instantiate(orbPrefab, new Vector3(0, 0, -1), Quaternion.identity);

            // compute size and check for site
            Vector2 size = orbInstance.GetComponent<Collider2D>().bounds.size;
            int layerMask = Parameters.LayerMaskUnit | Parameters.LayerMaskEnvironment;

            // There is no retry limit, so this loop runs until a clear site is found.
            while (!CommonUtils.IsSiteClear(spawnPosition, size, layerMask))
            {
                // if the site is not clear, repick spawn position
                spawnPosition = GenerateRandomPositionOnMap();
            }

            // move orb to site
            orbInstance.transform.position = spawnPosition;
        }

        // spawn environment objects
        private void CreateEnvironmentObjects(GameObject[] prefabs, int num, bool doSiteCheck = true)
        {
            for (int i = 0; i < num; i++)
            {
                // get a random spawn position
                Vector2 spawnPosition = GenerateRandomPositionOnMap();

                // get a prefab
                bool flip = UnityEngine.Random.value >= 0.5f;
                GameObject prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];

                // instantiate prop
                GameObject instance = Instantiate(prefab, new Vector3(0, 0, -1), Quaternion.identity);

                // flip the prop
                instance.transform.localScale = new Vector3(flip ? -1 : 1, 1, 1);

                // compute its size
                Vector2 size = instance.GetComponent<Collider2D>().bounds.size;
                // Each object checks overlap only against objects on its own prefab's layer.
                int layerMask = 1 << prefab.layer;

                // keep re-choosing spawn position until the site is clear
                while (doSiteCheck && !CommonUtils.IsSiteClear(spawnPosition, size, layerMask))
                {
                    spawnPosition = GenerateRandomPositionOnMap();
                }

                instance.transform.position = spawnPosition;
            }
        }

        // store prefabs and weights in two separate arrays
        private void ConvertTuplesToArrays()
        {
            NodePrefabArray = Tuple<Node, float>.ConvertToArrayFirst(NodeWeightTuples);
            NodeWeightArray = Tuple<Node, float>.ConvertToArraySecond(NodeWeightTuples);
        }

        // gets the orb's collide size and offset, so they'll be useful during validation/creation of site
        private void PrepareSmallOrbColliderInfo()
        {
            // A temporary orb is instantiated far away so that its measurement does not touch
            // gameplay, then destroyed.
            EnergyOrb orbInstance = Instantiate(EnergyOrbPrefabs[0], new Vector3(-10000, -10000, -1), Quaternion.identity);
            Collider2D coll = orbInstance.GetComponent<Collider2D>();
            EnergyOrbSmallSize = coll.bounds.size;
            // The offset is added to drop positions so the check covers the collider rather than
            // the pivot.
            EnergyOrbSmallOffset = coll.offset;
            Destroy(orbInstance.gameObject);
        }
    }
}
