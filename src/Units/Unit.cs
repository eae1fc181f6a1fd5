/*
 * Abstract base for combat units, covering movement, health, attacks, stuns, death and revival;
 * subclasses supply only the attack effect in DoAttack. An attack takes two steps. Attack records
 * a pending target and a start time, and once AttackDuration has passed, Update checks the target
 * again and calls DoAttack. Attack, cooldown and stun are timestamps compared with Time.time. Side
 * comes from the Node a unit follows. Dying removes the unit from that node and either leaves a
 * revivable corpse or recycles it to the object pool.
 */
using IxriRen.RightClick.Ai;
using IxriRen.RightClick.Animations;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Environment;
using IxriRen.RightClick.Graphics;
using IxriRen.RightClick.Player;
using IxriRen.RightClick.Utils;
using UnityEngine;
namespace IxriRen.RightClick.Units
{
    public abstract class Unit : MonoBehaviour
    {
        public static int[] UnitCounts = new int[5];

        [Header("Components")]
        public Rigidbody2D Rigidbody;
        public CircleCollider2D Collider;
        public UnitAnimator Animator;
        public UnitGraphics UnitGraphics;
        public UnitAi Ai;

        [Header("Properties")]
        public string UnitName;
        public UnitType Type;
        public int StrengthPoint;
        public bool IsToTargetAlly;
        public int MaxHealth;
        public float MoveSpeed;
        public int AttackDamage;
        public float AttackRange;
        public float AttackCooldown;
        public float AttackDuration;
        public float ReviveDuration;
        public string PermadeathSfxName;
        public GameObject[] PartPrefabs;
        /// <summary>
        /// Units following the same node are allies, and two units with no node also match each
        /// other in IsAlly.
        /// </summary>
        [HideInInspector] public Node NodeToFollow;
        [HideInInspector] public int Health;
        [HideInInspector] public bool IsAlive;
        [HideInInspector] public bool IsPlayerUnit;
        [HideInInspector] public bool IsSlowed;
        [HideInInspector] public bool IsSlippery;
        private GameManager GameManager;
        /// <summary>
        /// Drives both timers: the unit is attacking for AttackDuration seconds after this time and
        /// may attack again once AttackCooldown has passed.
        /// </summary>
        private float LastAttackTime;
        private Unit PendingAttackTarget;
        /// <summary>
        /// The stun lasts until Time.time reaches this value. Live also sets it ReviveDuration
        /// ahead, so a revived unit cannot move at first.
        /// </summary>
        private float EndStunTime;
        /// <summary>
        /// Counts lives used since the object was last enabled; OnEnable resets it, so each enable
        /// starts a fresh count.
        /// </summary>
        private int LifeCount;
        private Vector2 AvoidObstacleVelocity;
        private float AvoidObstacleLastTime;

        protected AudioManager AudioManager;

        protected abstract void DoAttack(Unit targetUnit);

        protected virtual void Start()
        {
            GameManager = CommonUtils.GetGameManager();
            AudioManager = GameManager.AudioManager;
        }

        private void OnEnable()
        {
            LifeCount = 0;
        }

        private void Update()
        {
            // At game over, the unit is halted every frame before the alive check, so corpses are
            // stopped too.
            if (GameManager.IsGameover)
            {
                Stop();
            }

            if (!IsAlive) return;

            UpdatePendingAttack();

            UpdateStunDuration();
        }

        private void UpdatePendingAttack()
        {
            // This branch fires only after AttackDuration has passed since Attack. The target is
            // validated again because it may have died or changed side, and the pending state is
            // cleared either way.
            if (PendingAttackTarget && !IsAttacking())
            {
                if (IsValidTarget(PendingAttackTarget))
                {
                    DoAttack(PendingAttackTarget);
                }
                EndAttack();
            }

            // Clears the animation flag when the attack window ends with no pending target left,
            // for example when the target object was destroyed.
            if (!IsAttacking() && Animator.IsAttacking())
            {
                Animator.SetIsAttacking(false);
            }
        }

        private void UpdateStunDuration()
        {
            // Once the stun expires, EndStun runs every frame; it pins EndStunTime to now and
            // clears the thrown animation flag.
            if (!IsStunned())
            {
                EndStun();
            }
        }

        public void Move(Vector2 targetPos)
        {
            if (GameManager.IsGameover) return;

            if (IsStunned() || IsAttacking()) return;

            var moveVelocity = GetMoveVelocity(targetPos);
            // Normal ground sets velocity directly. Slippery ground adds the move velocity scaled
            // by frame time, so speed builds gradually and existing momentum carries on.
            if (!IsSlippery)
            {
                Rigidbody.velocity = moveVelocity;
            }
            else
            {
                Rigidbody.velocity += (moveVelocity * Time.deltaTime);
            }

            UnitGraphics.SetFlip(moveVelocity.x < 0);

            // The factor is actual speed over base speed; for example, moving at 1.5 with
            // MoveSpeed 3 gives 0.5.
            Animator.SetMoveSpeedFactor(Rigidbody.velocity.magnitude / MoveSpeed);
        }

        public void Stop()
        {
            Rigidbody.velocity = Vector2.zero;
            Animator.SetMoveSpeedFactor(0);
        }

        public void Damaged(int damageAmount)
        {
            if (!IsAlive) return;

            Health -= damageAmount;
            // The clamp also caps healing, so negative damage from a healer never raises Health
            // above MaxHealth.
            Health = Mathf.Clamp(Health, 0, MaxHealth);
            UnitGraphics.OnHit(damageAmount);

            if (Health <= 0)
            {
                Die();
            }
        }

        public void Attack(Unit targetUnit)
        {
            if (GameManager.IsGameover) return;

            // All checks must pass, and a rejected call changes nothing, so repeated calls during
            // cooldown are harmless.
            if (!IsAlive || !CanAttack() || !IsValidTarget(targetUnit) || !IsInAttackRange(targetUnit)) return;

            Stop();
            UnitGraphics.FlipToward(targetUnit.transform.position);

            PendingAttackTarget = targetUnit;
            // Setting the timestamp makes IsAttacking true and CanAttack false at once, which also
            // blocks Move until AttackDuration has passed.
            LastAttackTime = Time.time;
            Animator.SetIsAttacking(IsAttacking());
        }

        public void Stunned(float duration)
        {
            if (!IsAlive) return;

            Stop();
            // A stun cancels any pending attack, so a hit still in its wind-up never lands.
            EndAttack();
            EndStunTime = Time.time + duration;

            Animator.SetIsThrown(true);
        }

        public void Killed()
        {
            Damaged(MaxHealth);
        }

        public float GetMoveSpeed()
        {
            return IsSlowed ? (MoveSpeed * Parameters.SlowedMultiplier) : MoveSpeed;
        }

        public float GetAttackRangeFromCenter()
        {
            return Collider.radius + AttackRange;
        }

        public bool IsInAttackRange(Unit targetUnit)
        {
            if (!targetUnit) return false;

            // Measures the gap between collider edges. For example, centers 3 apart with radii 0.5
            // and 0.5 leave a gap of 2, which is in range if AttackRange is at least 2.
            return Vector2.Distance(transform.position, targetUnit.transform.position) - (Collider.radius + targetUnit.Collider.radius) <= AttackRange;
        }

        public bool CanAttack()
        {
            return Time.time - LastAttackTime >= AttackCooldown;
        }

        public bool IsAttacking()
        {
            return Time.time - LastAttackTime < AttackDuration;
        }

        public bool IsStunned()
        {
            return Time.time < EndStunTime;
        }

        public bool IsAlly(Unit unit)
        {
            return (NodeToFollow == unit.NodeToFollow) || (IsNeutral() && unit.IsNeutral());
        }

        public bool IsValidTarget(Unit targetUnit)
        {
            // Checks run in order: dead target, self, side, then healing a full-health target.
            // IsToTargetAlly flips which side counts, so units with it set only pick allies.
            if (!targetUnit.IsAlive) return false;
            // Attack self
            if (targetUnit == this) return false;
            // To target ally but not, or
            // to target enemy but ally
            if (IsToTargetAlly != IsAlly(targetUnit)) return false;
            // Heal ally full health
            if (AttackDamage < 0 && targetUnit.IsFullHealth()) return false;
            return true;
        }

        public Unit[] GetTargetsInAttackRange()
        {
            return UnitUtils.GetUnitsInRadius(transform.position, GetAttackRangeFromCenter(), true, NodeToFollow, IsToTargetAlly);
        }

        public Unit GetAnyTargetInAttackRange()
        {
            return UnitUtils.GetAnyUnitInRadius(transform.position, GetAttackRangeFromCenter(), true, NodeToFollow, IsToTargetAlly);
        }

        public Unit GetAnyTargetInAggroRange()
        {
            // The aggro search widens the attack radius by a fixed extra margin.
            return UnitUtils.GetAnyUnitInRadius(transform.position, GetAttackRangeFromCenter() + Parameters.UnitExtendedAggroRange, true, NodeToFollow, IsToTargetAlly);
        }

        public bool IsVisible()
        {
            return UnitGraphics.SpriteMain.isVisible;
        }

        public bool IsFullHealth()
        {
            return IsAlive && Health == MaxHealth;
        }

        public bool IsLowHealth()
        {
            return IsAlive && Health < (MaxHealth * Parameters.LowHealthThreshold);
        }

        public bool IsNeutral()
        {
            // A unit with no node is never neutral.
            return NodeToFollow && NodeToFollow.IsNeutral;
        }

        public void Revive()
        {
            // Reviving into the player's node moves the unit to the player's side, and only player
            // units are counted in the statistics.
            if (NodeToFollow == CommonUtils.GetGameManager().Player.PlayerNode)
            {
                IsPlayerUnit = true;
            }

            if (IsPlayerUnit)
            {
                Statistics.Instance.Count(Type);
            }

            Live();
        }

        private Vector2 GetMoveVelocity(Vector2 targetPos)
        {
            var moveSpeed = GetMoveSpeed();
            var unitPos = (Vector2)transform.position;
            // At the target itself the difference is zero, and normalizing it gives a zero
            // velocity.
            return (targetPos - unitPos).normalized * moveSpeed;
        }

        private Vector2 GetAvoidObstacleVelocity(Vector2 targetPos)
        {
            // Raycasts at most once per UnitAvoidObstacleCycle seconds and returns the cached push
            // in between.
            if (!CanAvoidObstacle()) return AvoidObstacleVelocity;

            var unitPos = (Vector2) transform.position;
            var direction = (targetPos - unitPos).normalized;

            int layerMask = Parameters.LayerMaskObstacle;
            var hit = Physics2D.Raycast(unitPos, direction, Parameters.UnitAvoidObstacleLookAheadLength, layerMask);

            if (hit)
            {
                var obstaclePos = (Vector2)hit.collider.bounds.center;

                var aheadPos = unitPos + (direction * Parameters.UnitAvoidObstacleLookAheadLength);
                // The push runs from the obstacle's center to the point ahead of the unit, so it
                // steers the unit toward whichever side it is already on.
                var pushVector = (aheadPos - obstaclePos).normalized;

                AvoidObstacleVelocity = pushVector * Parameters.UnitAvoidObstacleSpeed;
            }
            else
            {
                AvoidObstacleVelocity = Vector3.zero;
            }

            AvoidObstacleLastTime = Time.time;

            return AvoidObstacleVelocity;
        }

        private bool CanAvoidObstacle()
        {
            return Time.time - AvoidObstacleLastTime >= Parameters.UnitAvoidObstacleCycle;
        }

        private void Live()
        {
            IsAlive = true;
            Health = MaxHealth;
            LifeCount++;

            AvoidObstacleVelocity = Vector3.zero;

            this.gameObject.layer = Parameters.LayerUnit;
            UnitGraphics.OnLive();

            Animator.SetAlive(IsAlive);

            // Reuses the stun timer as a revive delay, so Move is blocked for ReviveDuration.
            EndStunTime = Time.time + ReviveDuration;
        }

        private void Die()
        {
            // Runs while NodeToFollow and IsPlayerUnit still hold their values, because both are
            // read there to undo launch pad and obscurity counts.
            TriggerCollisionHere(false);

            if (NodeToFollow)
                NodeToFollow.RemoveUnit(this);

            IsAlive = false;
            Animator.SetAlive(IsAlive);

            this.gameObject.layer = Parameters.LayerCorpse;
            UnitGraphics.OnDie();

            EndStun();
            EndAttack();
            Stop();

            // A player unit, or a unit on its last life, that dies is recycled to the pool for
            // good; other units stay as corpses that can be revived.
            if (IsPlayerUnit || !HasMoreLife())
            {
                Permadeath();
            }
            else
            {
                if (IsVisible())
                {
                    AudioManager.PlaySfx("Unit_dead");
                }
            }

            // Cleared after the permadeath check, so a later revival decides player membership
            // again from its node.
            IsPlayerUnit = false;
        }

        private void Permadeath()
        {
            if (IsVisible())
            {
                // The effect and sound play only when the sprite is visible; recycling happens
                // either way.
                ObjectPool.Instance.Spawn(PermadeathSfxName, transform.position);
                AudioManager.PlaySfx("Unit_permadeath");
            }
            ObjectPool.Instance.Recycle(UnitName, this.gameObject);
        }

        private void DropParts()
        {
            Instantiate(
                    PartPrefabs[Random.Range(0, PartPrefabs.Length)],
                    transform.position,
                    Quaternion.identity);
        }

        private void EndStun()
        {
            EndStunTime = Time.time;

            Animator.SetIsThrown(false);
        }

        private void EndAttack()
        {
            PendingAttackTarget = null;
            Animator.SetIsAttacking(false);
        }

        private bool HasMoreLife()
        {
            // LifeCount counts lives used. For example, with a maximum of 3, a unit that has lived
            // three times dies for good the next time.
            return LifeCount < Parameters.MaxUnitLives;
        }

        private void TriggerCollisionHere(bool isEnter)
        {
            // Only the first launch pad found is counted, and obscurity objects are signalled only
            // for player units.
            var isTriggered = false;
            var environmentColliders = UnitUtils.GetEnvironmentInRadius(transform.position, Collider.radius);

            foreach (var environmentCollider in environmentColliders)
            {
                if (!environmentCollider) continue;

                if (!isTriggered)
                {
                    var launchPad = environmentCollider.GetComponent<LaunchPad>();
                    if (launchPad)
                    {
                        // Adds or removes one from the pad's count for this unit's node; Die
                        // passes false, which removes one.
                        launchPad.AddNodeCounter(this.NodeToFollow, isEnter ? 1 : -1);
                        isTriggered = true;
                        continue;
                    }
                }

                if (IsPlayerUnit)
                {
                    var obscurity = environmentCollider.GetComponent<Obscurity>();
                    if (obscurity)
                    {
                        obscurity.TriggeredCollision(isEnter);
                    }
                }
            }
        }
    }
} // End of namespace.
