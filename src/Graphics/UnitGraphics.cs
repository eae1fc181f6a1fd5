/*
 * Drives a unit's visual feedback each frame. The main sprite is tinted for recent healing, recent
 * damage or a blinking low-health warning, and the secondary sprite takes the colour of the node
 * the unit follows, or a dead colour. While health is low it also plays a sound and spawns pooled
 * sparks at random points on a random interval. Other code calls OnHit, OnLive and OnDie to record
 * hit times and to switch the sorting layer and ally circle between the living and corpse states.
 */
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Units;
using UnityEngine;
using IxriRen.RightClick.Utils;
using IxriRen.RightClick.Core;

namespace IxriRen.RightClick.Graphics
{
    public class UnitGraphics : MonoBehaviour
    {
        public Unit Unit;
        public SpriteRenderer SpriteMain;
        public SpriteRenderer SpriteSecondary;
        public SpriteRenderer SpriteAllyCircle;
        public SpriteOutline SpriteOutlineCorpse;

        [Header("Low-health Spark")]
        public string SparkPoolName;
        public Transform[] LowHealthSparkPoints;

        AudioManager AudioManager;

        float LastDamagedTime;
        float LastHealedTime;
        float NextLowHealthSparkTime;

        void Start()
        {
            AudioManager = CommonUtils.GetGameManager().AudioManager;
            InitializeTimestamps();
        }
        
        void Update()
        {
            UpdateColor();
            UpdateLowHealthSpark();
        }

        /// <summary>
        /// Checks run in priority order: dead, healed, damaged, low-health blink, then normal. A
        /// unit both healed and damaged within the flash window shows the heal colour.
        /// </summary>
        void UpdateColor()
        {
            if (!Unit.IsAlive)
            {
                ResetToNormalColor();
            }
            else if (IsOnHealed())
            {
                SetMainColor(Parameters.OnHealedColor);
            }
            else if (IsOnDamaged())
            {
                SetMainColor(Parameters.OnDamagedColor);
            }
            else if (Unit.IsLowHealth() && IsLowHealthFlash())
            {
                SetMainColor(Parameters.LowHealthColor);
            }
            else
            {
                ResetToNormalColor();
            }
        }

        void UpdateLowHealthSpark()
        {
            if (!Unit.IsLowHealth() || NextLowHealthSparkTime > Time.time ||
                LowHealthSparkPoints.Length == 0) return;

            // Off-screen units play no sound and spawn nothing but are still rescheduled below, so
            // sparks resume on a fresh interval once the unit is visible.
            if (CommonUtils.IsOnScreen(transform.position))
            {
                AudioManager.PlaySfx("Spark");
                Transform randomPoint = LowHealthSparkPoints[Random.Range(0, LowHealthSparkPoints.Length)];
                float z = Random.Range(1f, 360f);
                ObjectPool.Instance.Spawn(SparkPoolName, randomPoint.position, Quaternion.AngleAxis(z, Vector3.forward));
            }
            // The next spark is scheduled a random interval from now, between the configured
            // minimum and maximum.
            float waitDuration = Random.Range(Parameters.LowHealthSparkIntervalMin, Parameters.LowHealthSparkIntervalMax);
            NextLowHealthSparkTime = Time.time + waitDuration;
        }

        public void OnLive()
        {
            ResetToNormalColor();
            SetOutlineCorpseEnabled(false);
            SetSortingLayer(Parameters.SortingLayerIdDefault);
            SpriteAllyCircle.enabled = true;
        }

        /// <summary>
        /// Negative damage counts as healing and zero counts as damage. The recorded time opens the
        /// window that IsOnHealed or IsOnDamaged checks.
        /// </summary>
        public void OnHit(int damage)
        {
            if (damage >= 0)
            {
                LastDamagedTime = Time.time;
            }
            else
            {
                LastHealedTime = Time.time;
            }
        }

        public void OnDie()
        {
            ResetToNormalColor();
            SetSortingLayer(Parameters.SortingLayerIdCorpse);
            SpriteAllyCircle.enabled = false;
        }

        public void SetFlip(bool isFlip)
        {
            transform.SetFlipX(isFlip);
        }

        /// <summary>
        /// Flips when the target lies to the left of this object; an equal x leaves it unflipped.
        /// </summary>
        public void FlipToward(Vector2 targetPos)
        {
            float xDiff = targetPos.x - transform.position.x;
            SetFlip(xDiff < 0);
        }

        public void SetOutlineCorpseEnabled(bool isEnabled)
        {
            SpriteOutlineCorpse.enabled = isEnabled;
        }

        /// <summary>
        /// Clears the main tint. A living unit's secondary sprite takes the colour of its node, so
        /// it shows which node the unit follows.
        /// </summary>
        void ResetToNormalColor()
        {
            SpriteMain.color = Color.white;
            if (Unit.IsAlive)
            {
                SetSecondaryColor(Unit.NodeToFollow.GetColor());
            }
            else
            {
                SetSecondaryColor(Parameters.DeadColor);
            }
        }

        void SetMainColor(Color color)
        {
            SpriteMain.color = color;
        }

        /// <summary>
        /// SpriteSecondary may be unassigned, so this method and SetSortingLayer both check it
        /// before use.
        /// </summary>
        void SetSecondaryColor(Color color)
        {
            if (SpriteSecondary)
            {
                SpriteSecondary.color = color;
            }
        }

        void SetSortingLayer(int sortingLayerId)
        {
            SpriteMain.sortingLayerID = sortingLayerId;
            if (SpriteSecondary)
            {
                SpriteSecondary.sortingLayerID = sortingLayerId;
            }
        }

        bool IsOnDamaged()
        {
            return Time.time - LastDamagedTime < Parameters.OnHitFlashDuration;
        }

        bool IsOnHealed()
        {
            return Time.time - LastHealedTime < Parameters.OnHitFlashDuration;
        }

        /// <summary>
        /// Alternates every LowHealthFlashDuration seconds. With 0.25, times from 0 to 0.25 fall in
        /// even period 0 (no tint), and times from 0.25 to 0.5 fall in odd period 1 (tinted).
        /// </summary>
        bool IsLowHealthFlash()
        {
            return
                Mathf.FloorToInt(Time.time / Parameters.LowHealthFlashDuration) % 2 == 1;
        }

        /// <summary>
        /// Places both timestamps more than a full flash window in the past, so a newly started
        /// unit does not begin flashed.
        /// </summary>
        void InitializeTimestamps()
        {
            LastDamagedTime = Time.time - Parameters.OnHitFlashDuration - 1;
            LastHealedTime = Time.time - Parameters.OnHitFlashDuration - 1;
        }
    }
}
