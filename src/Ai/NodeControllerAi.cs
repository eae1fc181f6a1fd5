/*
 * Runs the AI for one node, the object that carries a Node, a group of units. Each physics step it
 * first decides whether the node is near enough to the player or an active launch pad to run at
 * all, turning its units on or off when that changes. While active it rescans its surroundings
 * once per detection cycle, then steers toward the highest-priority goal, and otherwise wanders or
 * heads back to where it spawned. It sets Node.IsCommanded while it is moving with purpose and
 * clears it only on reaching the spawn point.
 */
using UnityEngine;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Powerups;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Ai
{
    public class NodeControllerAi : MonoBehaviour
    {
        [Header("Components")]
        public Rigidbody2D Rigidbody;

        [Header("Properties")]
        public bool IsToWander;
        public float MoveSpeed;
        public float AggroRange;

        [Header("AggroMark")]
        public string AggroMarkPoolName;
        public float AggroMarkHeight;

        /// <summary>
        /// Looked up once in Start, so every later step assumes the game manager and its audio
        /// manager and launch pad already exist.
        /// </summary>
        private GameManager GameManager;
        private AudioManager AudioManager;
        private LaunchPad LaunchPad;

        private Node Node;
        private Unit TargetUnit; // Could be neutral or enemy.
        private Unit TargetCorpse;
        private Powerup TargetPowerup;
        /// <summary>
        /// Time of the last scan; it paces UpdateDetection so scans run once per
        /// NodeAiDetectTargetCycle and not every step.
        /// </summary>
        private float LastDetectTargetTime;

        private Vector2 SpawnPoint;
        private bool IsActive;

        // ------------
        // Unity Events
        // ------------

        private void Start() {
            GameManager = CommonUtils.GetGameManager();
            AudioManager = CommonUtils.GetGameManager().AudioManager;
            LaunchPad = CommonUtils.GetGameManager().LaunchPad;
            
            Node = GetComponent<Node>();

            SpawnPoint = transform.position;
            IsActive = true;
            SetInitialSpeed();
            // Seeding a random past scan time spreads nodes' scans over different steps. With a
            // cycle of 0.5 and a seed of 0.2, the first scan runs once Time.time passes 0.7.
            LastDetectTargetTime = Random.Range(0, Parameters.NodeAiDetectTargetCycle);
            Node.IsCommanded = true;
        }

        private void FixedUpdate() {
            if (GameManager.IsGameover) return;
            
            // Runs even while inactive, because it is the only place that can switch the node back
            // on.
            UpdatePlayerDistanceCheck();

            if (!IsActive) return;

            // Detection runs before pursuit so UpdatePursue steers toward targets found on this
            // same step.
            UpdateDetection();
            if (!UpdatePursue()) // Most important.
            {
                if (IsToWander)
                {
                    UpdateWanderSteering();
                }
                else
                {
                    // Back to origin.
                    UpdateBackToSpawnPoint();
                }
            }
        }

        // Fix for performance issues (too many node units).
        private void UpdatePlayerDistanceCheck() {
            Vector2 nodePos = transform.position;
            bool isActive = CommonUtils.IsNearPlayer(nodePos);
            isActive |= CommonUtils.IsNearActiveLaunchPad(nodePos);

            // Acts only when the state changes, so units are not re-enabled or re-disabled on
            // every step.
            if (IsActive != isActive)
            {
                IsActive = isActive;
                SetAllUnitsEnabled(isActive);

                if (!isActive)
                {
                    // Without this the node would keep drifting at its last velocity while none of
                    // its AI runs.
                    Rigidbody.velocity = Vector3.zero;
                }
            }
        }

        // ----------
        // Core logic
        // ----------

        // Detect for aggro range.
        // Priority: ally -> powerup -> corpse
        private void UpdateDetection()
        {
            if (!CanDetectTarget()) return;

            UpdateTarget();
            UpdateRevive();
        }

        private void UpdateTarget()
        {
            Vector2 nodePos = transform.position;

            // Captured before TargetUnit is overwritten, so the alert and mark fire only when the
            // node goes from no target to a target.
            bool hasTarget = TargetUnit;
            TargetUnit = UnitUtils.GetAnyUnitInRadius(nodePos, AggroRange, true, Node);
            // The corpse is looked up only when there is no live-unit target and the node can
            // revive; otherwise the previous TargetCorpse is kept as it was.
            if (!TargetUnit && Node.CanRevive())
            {
                TargetCorpse = UnitUtils.GetAnyUnitInRadius(nodePos, AggroRange, false);
            }
            // Neutral node can't take powerups.
            if (!Node.IsNeutral)
            {
                TargetPowerup = UnitUtils.GetAnyPowerupInRadius(nodePos, AggroRange);
            }
            LastDetectTargetTime = Time.time;

            // Spawn mark when first aggroed.
            if (!hasTarget && TargetUnit)
            {
                PlayAlertSound();
                SpawnAggroMark();
            }
        }

        // Neutral or enemy.
        private void UpdateRevive()
        {
            if (!Node.CanRevive()) return;

            // Need to save energy.
            if (TargetUnit && TargetUnit.IsAlive)
            {
                // With a live target, reviving waits until enough units are near. With 10 units in
                // UnitList and a portion of 0.5 the threshold is 5, so finding 4 units skips the
                // revive. Without a live target it revives whenever CanRevive allows.
                int unitCount = UnitUtils.GetUnitsInRadius(transform.position, Parameters.ReviveRadius).Length;
                float threshold = Node.UnitList.Count * Parameters.NodeAiReviveThresholdPortion;

                if (unitCount < threshold) return;
            }
            
            Node.Revive();
        }

        // Move to target. Returns false if no target
        // Priority: target -> powerup -> corpse
        private bool UpdatePursue()
        {
            // Each branch sets targetPos and keeps hasTarget true. Only the last branch, reached
            // when no unit, powerup, corpse or launch pad progress applies, clears it.
            bool hasTarget = true;
            Vector2 targetPos = Vector2.zero;

            // Target ally units, or enemy units.
            if (TargetUnit && TargetUnit.IsAlive)
            {
                targetPos = TargetUnit.transform.position;
            }
            else if (TargetPowerup && !Node.IsEnergyFull())
            {
                targetPos = TargetPowerup.transform.position;
            }
            else if (TargetCorpse && Node.CanRevive())
            {
                targetPos = TargetCorpse.transform.position;
            }
            else if (LaunchPad.Progress > 0f)
            {
                targetPos = LaunchPad.transform.position;
            }
            else
            {
                hasTarget = false;
            }

            if (hasTarget)
            {
                Node.IsCommanded = true;
                Vector2 direction = (targetPos - (Vector2)transform.position).normalized;
                // Velocity is set outright, not added, so the node moves at exactly MoveSpeed
                // toward the goal whatever its earlier motion.
                Rigidbody.velocity = MoveSpeed * direction;
            }

            return hasTarget; // Good for other logic.
        }

        private void UpdateWanderSteering()
        {
            // Add random jiggle to the original forward direction.
            Vector2 currentVelocity = Rigidbody.velocity;
            Vector2 jiggleSteering = ((Vector2)transform.position + currentVelocity.normalized * Parameters.WanderCircleDistance + Random.insideUnitCircle * Parameters.WanderCircleRadius - (Vector2)transform.position).normalized * Parameters.WanderSteeringForce;
            // Normalized, then scaled so the node wanders at MoveSpeed.
            Vector2 newVelocity = (currentVelocity + jiggleSteering).normalized * MoveSpeed;

            Rigidbody.velocity = newVelocity;
        }

        private void UpdateBackToSpawnPoint()
        {
            const float threshold = 2.0f;
            Vector2 targetVector = SpawnPoint - (Vector2)transform.position;
            // The threshold is compared with the squared distance, so the node counts as home
            // within about 1.41 units, the square root of 2.
            if (targetVector.SqrMagnitude() < threshold)
            {
                // Clearing IsCommanded only here means the node stays commanded while it travels
                // back.
                Node.IsCommanded = false;
                Rigidbody.velocity = Vector2.zero;
            }
            else
            {
                Node.IsCommanded = true;
                Rigidbody.velocity = targetVector.normalized * MoveSpeed;
            }
        }

        // ---------
        // Utilities
        // ---------

        private void SetAllUnitsEnabled(bool enabled) {
            // Iterates over an array copy of UnitList, so changes to the list during the loop do
            // not break the enumeration.
            foreach (Unit unit in Node.UnitList.ToArray()) {
                unit.enabled = enabled;
                unit.UnitGraphics.enabled = enabled;
                unit.Ai.enabled = enabled;
            }
        }

        private void PlayAlertSound()
        {
            Unit leader = Node.UnitList[0];
            if (!leader) return;
            
            // The clip name is built from the first unit's UnitName plus "_alert".
            AudioManager.PlaySfx(leader.UnitName + "_alert");
        }

        private void SpawnAggroMark()
        {
            GameObject aggroObject = ObjectPool.Instance.Spawn(AggroMarkPoolName);
            aggroObject.transform.position = transform.position + Vector3.up * AggroMarkHeight;
        }

        private bool CanDetectTarget() {
            // True only after strictly more than one cycle has passed since the last scan.
            return (Time.time - LastDetectTargetTime > Parameters.NodeAiDetectTargetCycle);
        }

        private void SetInitialSpeed()
        {
            // insideUnitCircle has length at most 1, so the starting speed is a random direction
            // at up to MoveSpeed.
            Rigidbody.velocity = MoveSpeed * Random.insideUnitCircle;
        }
    }
}
