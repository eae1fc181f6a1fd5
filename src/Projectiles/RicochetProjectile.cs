using System;
using UnityEngine;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Projectiles
{
    // responsible for movement, ricochet, destroy and collide effects of a ricochet projectile
    public class RicochetProjectile : MonoBehaviour
    {
        [Header("Components")]
        public Rigidbody2D Rigidbody;

        [Header("Properties")]
        public string HitPoolName;

        /// <summary>
        /// Seconds of flight after each Fire; pooled instances are recycled on timeout rather than
        /// destroyed.
        /// </summary>
        public float LifeTime;
        public float MoveSpeed;
        /// <summary>
        /// Degrees added per bounce, picked uniformly between RicochetAngleMin and
        /// RicochetAngleMax.
        /// </summary>
        public float RicochetAngleMin;
        public float RicochetAngleMax;
        public string PoolName;

        private AudioManager AudioManager;
        private Unit SourceUnit;
        private int Damage;
        /// <summary>
        /// Set only by Fire; until Fire is called it is zero, so an unfired instance is recycled on
        /// its first Update.
        /// </summary>
        private float DeadTime;

        // get global references
        private void Start()
        {
            AudioManager = CommonUtils.GetGameManager().AudioManager;
        }

        // update life time check
        private void Update()
        {
            UpdateCheckLifeTime();
        }

        // according to target unit, damage target, spawn hit vfx, and ricochet
        private void OnTriggerEnter2D(Collider2D other)
        {
            // damage target if it's a unit
            Unit unit = other.GetComponent<Unit>();
            // Non-unit colliders such as obstacles still trigger the hit effect and the ricochet
            // below.
            if (unit)
            {
                // avoid friendly fire
                if (unit.IsAlly(SourceUnit))
                {
                    // Allies neither take damage nor cause a bounce, so the projectile passes
                    // through them.
                    return;
                }

                unit.Damaged(Damage);
            }

            // spawn effect right when colliding at the checked target position
            Vector3 curPos = transform.position;
            // Hit effects off screen are skipped to save pool spawns.
            if (CommonUtils.IsOnScreen(curPos))
            {
                ObjectPool.Instance.Spawn(HitPoolName, curPos);
            }

            // on hit, ricochet to another direction
            Ricochet();
        }

        // check if the projectiles passed its life time, destroy itself if so
        private void UpdateCheckLifeTime()
        {
            if (Time.time > DeadTime)
            {
                ObjectPool.Instance.Recycle(PoolName, gameObject);
            }
        }

        // called by the unit fires this projectile
        // sourceUnit: the unit firing this proejctile
        // damage: this proejctile's damage
        // targetPos: target unit's position
        public void Fire(Unit sourceUnit, int damage, Vector2 targetPos)
        {
            // Reset on every Fire because pooled instances are reused and would otherwise keep
            // their old deadline.
            SetNewDeadTime();
            SourceUnit = sourceUnit;
            Damage = damage;
            transform.LookAt2D(targetPos);
            Rigidbody.velocity = MoveSpeed * transform.right;
        }

        /// <summary>
        /// The projectile keeps flying after a hit and only leaves through the lifetime check.
        /// </summary>
        private void Ricochet()
        {
            // random an angle offset
            float offset = UnityEngine.Random.Range(RicochetAngleMin, RicochetAngleMax);

            // add this 'ricochet' offset to current facing direction
            transform.Rotate(Vector3.back, offset);

            // since we change facing, we need to also update the current velocity
            Rigidbody.velocity = transform.right * MoveSpeed;

            // only play SFX when this ricochet projectile is on screen
            if (CommonUtils.IsOnScreen(transform.position))
            {
                AudioManager.PlaySfxLowPriority("Laser_ricochet");
            }
        }

        private void SetNewDeadTime()
        {
            DeadTime = Time.time + LifeTime;
        }
    }
}
