/*
 * Drives a single unit each physics step while it is alive: it attacks first, then moves. Targets
 * come from the attack range while the unit's followed node is commanded and from the aggro range
 * otherwise. Movement then chooses between following the node, chasing the target and standing
 * still.
 */
using UnityEngine;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;

namespace IxriRen.RightClick.Ai
{
    public class UnitAi : MonoBehaviour
    {
        [Header("Components")]
        public Unit Unit;

        // Cached member variables.
        private Unit TargetUnit;
        /// <summary>
        /// Seeded randomly in Start so units do not all rescan on the same step.
        /// </summary>
        private float LastDetectTargetTime;

        // ------------
        // Unity Events
        // ------------

        private void Start() {
            LastDetectTargetTime = Random.Range(0, Parameters.UnitAiDetectTargetCycle);
        }

        private void FixedUpdate() {
            if (!Unit.IsAlive) return;

            UpdateAttackUnit();
            UpdateMoving();
        }

        // -------------
        // Core Features
        // -------------

        private void UpdateAttackUnit()
        {
            if (!Unit.CanAttack()) return;

            DetectTarget();

            if (TargetUnit)
            {
                Unit.Attack(TargetUnit);
            }
        }

        private void UpdateMoving()
        {
            // A stunned unit keeps whatever motion it had; it is neither moved nor stopped.
            if (Unit.IsStunned()) return;
            
            if (Unit.IsAttacking())
            {
                Unit.Stop();
            }
            else
            {
                // Follow node and target ally units.
                if (IsNodeCommanded())
                {
                    Vector2 nodePos = Unit.NodeToFollow.transform.position;
                    // Player units and ally-targeting units always follow a commanded node. Other
                    // units follow it only while they have no target, so an enemy with a target
                    // falls through to the chase below.
                    if (Unit.IsToTargetAlly || Unit.IsPlayerUnit || (!Unit.IsPlayerUnit && !TargetUnit))
                    {
                        Unit.Move(nodePos);
                        return;
                    }
                }

                // Chasing.
                if (TargetUnit && !Unit.IsInAttackRange(TargetUnit))
                {
                    Unit.Move(TargetUnit.transform.position);
                    return;
                }

                // Neither.
                Unit.Stop();
            }
        }


        private void DetectTarget()
        {
            // A lost or out-of-range target is replaced at once, without waiting out the cycle.
            // The cooldown applies only when searching from no target.
            if (!TargetUnit && CanDetectTarget() ||
                TargetUnit && (!Unit.IsValidTarget(TargetUnit) || !Unit.IsInAttackRange(TargetUnit)))
            {
                if (IsNodeCommanded())
                {
                    TargetUnit = Unit.GetAnyTargetInAttackRange();
                }
                else
                {
                    TargetUnit = Unit.GetAnyTargetInAggroRange();
                }

                // Updated on every rescan, including those forced by an invalid target.
                LastDetectTargetTime = Time.time;
            }
        }

        private bool CanDetectTarget() {
            return (Time.time - LastDetectTargetTime > Parameters.UnitAiDetectTargetCycle);
        }

        private bool IsNodeCommanded()
        {
            return (Unit.NodeToFollow && Unit.NodeToFollow.IsCommanded);
        }

        private bool CheckFollowNodeThreshold(Vector2 nodePos)
        {
            return (Vector2.SqrMagnitude(nodePos - (Vector2)transform.position) > Mathf.Pow(Parameters.UnitAiFollowNodeThreshold, 2));
        }
    }
}
