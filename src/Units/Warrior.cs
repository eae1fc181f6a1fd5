/*
 * Implements a melee unit whose attack applies AttackDamage directly to the target. When the
 * warrior is visible, it also spawns a pooled spark near the impact point, with random offset and
 * angle, and plays a low-priority hit sound.
 */
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Utils;
using UnityEngine;
namespace IxriRen.RightClick.Units
{
    public class Warrior : Unit
    {
        [Header("Warrior")]
        public Transform ImpactPoint;
        public float ImpactPointRandomRadius;
        public float SparkRandomAngle;
        public string SparkPoolName;

        protected override void DoAttack(Unit targetUnit)
        {
            // Checked again at hit time because the target may have moved out of range during the
            // attack window.
            if (!targetUnit.IsAlive || !IsInAttackRange(targetUnit)) return;

            targetUnit.Damaged(AttackDamage);
            
            if (IsVisible())
            {
                SpawnSpark();
                AudioManager.PlaySfxLowPriority("Warrior_attack");
            }
        }

        private void SpawnSpark()
        {
            var position = (Vector2)ImpactPoint.position + (Random.insideUnitCircle * ImpactPointRandomRadius);
            var rotation = Quaternion.AngleAxis(Random.Range(-SparkRandomAngle, SparkRandomAngle), Vector3.forward);
            var spark = ObjectPool.Instance.Spawn(SparkPoolName, position, rotation);
            // The spark is mirrored when the warrior's scale is flipped on x.
            spark.transform.SetFlipX(transform.localScale.x < 0);
        }
    }
} // End of namespace.
