using UnityEngine;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;

namespace IxriRen.RightClick.Projectiles
{
    // responsible for physical movement of the sphere, and damages the target if it collide with the sphere
    public class AoeSphere : MonoBehaviour
    {
        [Header("Components")]
        public Rigidbody2D Rigidbody;
        public Collider2D Collider;
        [Header("Properties")]
        public float MoveSpeed;

        /// <summary>
        /// Damage and SourceUnit stay unset until Initialize runs, so a sphere that overlaps a unit
        /// before Initialize would deal zero damage with no ally check source.
        /// </summary>
        private int Damage;
        private Unit SourceUnit;

        // called when the sphere is instantiated
        // damage: sphere's damage to target
        // distance: how far does the sphere go before destroyed
        // targetPos: target unit's position
        // sourceUnit: the unit firing this sphere (avoid friendly fire)
        public void Initialize(int damage, float distance, Vector2 targetPos, Unit sourceUnit)
        {
            // set speed and aim
            Damage = damage;
            SourceUnit = sourceUnit;
            transform.LookAt2D(targetPos);
            // Velocity is set once and never updated, so the sphere flies straight along the
            // facing toward targetPos and can pass beyond it.
            Rigidbody.velocity = MoveSpeed * transform.right;

            // schedule for destroy
            Destroy(gameObject, distance / MoveSpeed);
        }

        /// <summary>
        /// The sphere is not destroyed on hit, so it damages every non-allied unit it passes
        /// through until its timed destroy.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            Unit target = collision.GetComponent<Unit>();
            // IsAlly against the stored SourceUnit filters friendly fire; a non-unit collider is
            // ignored.
            if (target && !target.IsAlly(SourceUnit))
            {
                target.Damaged(Damage);
            }
        }
    }
}
