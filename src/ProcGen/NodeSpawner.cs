using UnityEngine;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.ProcGen
{
    // spawns a node from a set node prefab
    // if the spawner is near the player or an active launch pad, a destroyed node will trigger respawn of another node after cooldown
    // this component is used primarily for level design in designing difficulties
    public class NodeSpawner : MonoBehaviour
    {
        public float SpawnCooldown;
        public Node NodePrefab;

        private bool IsNodeUp; // is there a node currently in level?
        private float LastClearedTime;
        private Node NodeInstance;

        // update spawn & respawn logic
        private void Update()
        {
            UpdateNodeUpCheck();
            UpdateSpawnNode();
        }

        // check whether the node was destroyed, and record the time
        private void UpdateNodeUpCheck()
        {
            // A destroyed node compares as null in Unity, which marks the start of the cooldown.
            if (IsNodeUp && !NodeInstance)
            {
                IsNodeUp = false;
                LastClearedTime = Time.time;
            }
        }

        // check for respawn condition
        private void UpdateSpawnNode()
        {
            if (!IsNodeUp && CanSpawn() && IsNearPlayerOrActiveLaunchPad())
            {
                SpawnNode();
            }
        }

        // spawn a node
        private void SpawnNode()
        {
            // instantiate and switch flag state
            if (NodeInstance)
            {
                return;
            }

            NodeInstance = Instantiate(NodePrefab, transform.position, Quaternion.identity);
            NodeInstance.SpawnUnits();
            IsNodeUp = true;
        }

        // checks for cooldown
        private bool CanSpawn()
        {
            // The second clause allows the first spawn before any clear, while Time.time is still
            // under SpawnCooldown; after that the first clause governs.
            return Time.time - LastClearedTime > SpawnCooldown ||
                (LastClearedTime <= 0.0f && Time.time < SpawnCooldown);
        }

        // respawns respond to player & active launch pad
        private bool IsNearPlayerOrActiveLaunchPad()
        {
            Vector2 curPos = transform.position;
            // Respawning waits until the player or an active launch pad is nearby, so distant
            // spawners stay empty.
            return CommonUtils.IsNearPlayer(curPos) ||
                CommonUtils.IsNearActiveLaunchPad(curPos);
        }
    }
}
