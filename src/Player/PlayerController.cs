/*
 * Turns mouse input into commands for the player's node. This object follows the cursor in world
 * space, holding the left button marks the node as commanded, and a right click spends energy to
 * revive. At start it picks a node prefab by weight, instantiates it as a child and strips its AI,
 * rigidbody and collider before spawning its units. Each frame, unless the game is over, it also
 * recomputes the bounds of the node's units and refreshes the energy HUD.
 */
using IxriRen.RightClick.Ai;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Graphics;
using IxriRen.RightClick.Ui;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;
using UnityEngine;

namespace IxriRen.RightClick.Player
{
    public class PlayerController : MonoBehaviour
    {
        [Header("Properties")]
        public NodeWeightTuple[] NodeWeightTuples;

        [HideInInspector]
        public Bounds UnitsBounds;
        [HideInInspector]
        public Node PlayerNode;

        GameManager GameManager;
        AudioManager AudioManager;
        UiManager UiManager;
        Node[] NodePrefabArray;
        float[] NodeWeightArray;

        void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            AudioManager = GameManager.AudioManager;
            UiManager = GameManager.UiManager;
            ConvertTuplesToArrays();
            SpawnInitialNode();
        }

        void Update()
        {
            if (GameManager.IsGameover) return;

            UpdateFollowCursor();
            UpdateMoveControl();
            UpdateRevive();
            UpdateUnitsBounds();
            UpdateEnergyUi();
        }

        /// <summary>
        /// Because the node is a child of this object, moving this object carries the node to the
        /// cursor. Setting z to zero keeps it on the 2D plane.
        /// </summary>
        void UpdateFollowCursor()
        {
            Vector3 pos = GameManager.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            transform.position = pos;
        }

        void UpdateMoveControl()
        {
            if (Input.GetMouseButtonDown(0))
            {
                AudioManager.PlaySfx("Command");
            }

            // IsCommanded is rewritten every frame, so it is true only while the button is held
            // down.
            if (Input.GetMouseButton(0))
            {
                PlayerNode.IsCommanded = true;
            }
            else
            {
                PlayerNode.IsCommanded = false;
            }
        }

        void UpdateRevive()
        {
            // Right click spends energy to revive; a revive that brings a unit back ends the
            // right-click tip.
            if (PlayerNode && Input.GetMouseButtonDown(1))
            {
                if (PlayerNode.CanRevive())
                {
                    if (PlayerNode.Revive())
                    {
                        UiManager.ReviveHud.Tutorial.NotifyRightClickSuccessful();
                    }
                    // The energy UI is refreshed after any attempt that passed CanRevive, even
                    // when Revive returns false.
                    UpdateEnergyUi();
                }
                else
                {
                    AudioManager.PlaySfx("Revive_fail");
                } 
            }
        }

        void UpdateUnitsBounds()
        {
            // The first unit seeds the box, and each later unit is added only if it exists and is
            // alive.
            Unit[] unitArray = PlayerNode.UnitList.ToArray();
            if (unitArray.Length == 0) return;

            Bounds bounds = unitArray[0].Collider.bounds;
            for (int i = 1; i < unitArray.Length; i++)
            {
                Unit unit = unitArray[i];
                if (unit && unit.IsAlive)
                {
                    bounds.Encapsulate(unit.Collider.bounds);
                }
            }

            UnitsBounds = bounds;
        }

        /// <summary>
        /// Kills each unit whose planar distance from the node exceeds the configured limit,
        /// checked only while the node is on screen. Comparing squared distances avoids a square
        /// root.
        /// </summary>
        void UpdateUnitDistanceCheck()
        {
            if (
                PlayerNode &&
                CommonUtils.IsOnScreen(PlayerNode.transform.position)
                )
            {
                Vector3 nodePos = PlayerNode.transform.position;
                float maxDistanceSqr = Parameters.MaxDistanceFromNodeSqr;
                Unit[] unitArray = PlayerNode.UnitList.ToArray();

                for (int i = 0; i < unitArray.Length; i++)
                {
                    float sqrDist = ((Vector2)(unitArray[i].transform.position - nodePos)).sqrMagnitude;
                    if (sqrDist > maxDistanceSqr)
                    {
                        unitArray[i].Killed();
                    }
                }
            }
        }

        void UpdateDebugHotkeys()
        {
            if (Input.GetKeyDown(KeyCode.K) &&
                PlayerNode.UnitList.Count > 0)
            {
                PlayerNode.UnitList[0].Killed();
            }

            if (Input.GetKeyDown(KeyCode.J))
            {
                PlayerNode.RefillEnergy(10000);
            }

            if (Input.GetKeyDown(KeyCode.L))
            {
                GameManager.LaunchPad.LaunchRocketDebug();
            }
        }

        public void UpdateEnergyUi()
        {
            // The revive HUD's collider is enabled only while a revive is possible.
            UiManager.SetEnergyBar(PlayerNode.ReviveEnergy);
            UiManager.ReviveHud.SetColliderEnabled(PlayerNode.CanRevive());
        }

        void SpawnInitialNode()
        {
            Node nodePrefab = RandomUtils.RandomChoose(NodePrefabArray, NodeWeightArray);
            PlayerNode = Instantiate(nodePrefab, transform);
            Destroy(PlayerNode.GetComponent<NodeControllerAi>());
            Destroy(PlayerNode.GetComponent<Rigidbody2D>());
            // Destroy takes effect at the end of the frame, so these components still exist while
            // SpawnUnits runs just below.
            Destroy(PlayerNode.GetComponent<Collider2D>());
            PlayerNode.SpawnUnits();
        }

        void ConvertTuplesToArrays()
        {
            // Both arrays are built from the same tuples, so index i of each refers to the same
            // entry, which RandomChoose relies on.
            NodePrefabArray = Tuple<Node, float>.ConvertToArrayFirst(NodeWeightTuples);
            NodeWeightArray = Tuple<Node, float>.ConvertToArraySecond(NodeWeightTuples);
        }
    }
}
