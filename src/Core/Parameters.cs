/*
 * Gathers the game's tuning values in one place: physics layer numbers and the bit masks built
 * from them, sorting and colour values for drawing, and the unit and node values for behaviour and
 * reviving. Each value is a compile-time constant except the colours.
 */
using UnityEngine;

namespace IxriRen.RightClick.Core
{
    /// <summary>
    /// Tuning constants shared by the game's scripts. A layer mask is 1 shifted by its layer.
    /// </summary>
    public static class Parameters
    {
        // ------
        // Layers
        // ------

        public const int LayerUnit = 8;
        public const int LayerCorpse = 9;
        public const int LayerObstacle = 10;
        public const int LayerEnvironment = 11;
        /// <summary>
        /// A mask sets only the bit of its layer, so layer 8 gives 1 &lt;&lt; 8 = 256. Masks
        /// combine with |, as UnitUtils does when it adds the corpse layer, which has no mask
        /// constant of its own.
        /// </summary>
        public const int LayerMaskUnit = 1 << LayerUnit;
        public const int LayerMaskObstacle = 1 << LayerObstacle;
        /// <summary>
        /// UnitUtils.GetEnvironmentInRadius passes this mask to its overlap query, so that query
        /// reports only colliders on layer 11.
        /// </summary>
        public const int LayerMaskEnvironment = 1 << LayerEnvironment;

        // --------
        // Graphics
        // --------

        public const float DynamicSortingLayerPrecision = 100f;
        public const int SortingLayerIdDefault = 0;
        public const int SortingLayerIdCorpse = 1;
        /// <summary>
        /// Color is a struct, so C# cannot declare it const. These colours are static readonly
        /// instead, and every use reads the same shared value.
        /// </summary>
        public static readonly Color DeadColor = new Color(0.3f, 0.3f, 0.3f);
        public static readonly Color OnDamagedColor = new Color(1f, 0.4f, 0.4f);
        public static readonly Color OnHealedColor = new Color(0.4f, 1f, 0.4f);
        public static readonly Color LowHealthColor = new Color(1f, 0.2f, 0.2f);
        public const float OnHitFlashDuration = 0.1f;
        public const float LowHealthFlashDuration = 0.2f;
        public const float LowHealthSparkIntervalMin = 0.5f;
        public const float LowHealthSparkIntervalMax = 1.5f;
        public const float ObscurityTransparency = 0.5f;

        // -----
        // Units
        // -----

        public const float LowHealthThreshold = 0.3f;
        public const int MaxUnitLives = 3;
        public const float SlowedMultiplier = 0.5f;
        public const float MaxDistanceFromNodeSqr = 400f;
        public const float UnitExtendedAggroRange = 3f;
        public const float UnitAiDetectTargetCycle = 0.3f;
        public const float UnitAiFollowNodeThreshold = 2f;
        public const float UnitAvoidObstacleCycle = 0.2f;
        public const float UnitAvoidObstacleLookAheadLength = 1.5f;
        public const float UnitAvoidObstacleSpeed = 2f;

        // -----
        // Nodes
        // -----

        public const int ReviveMaxEnergy = 100;
        /// <summary>
        /// Node.CanRevive needs at least this much energy, and Node.RefillEnergy caps energy at
        /// ReviveMaxEnergy. A full node of 100 can therefore pay for 100 / 20 = 5 revives before it
        /// needs a refill.
        /// </summary>
        public const int ReviveEnergyCost = 20;
        /// <summary>
        /// Node.Revive uses this radius around the centre of its units' combined collider bounds,
        /// not around the node's own position.
        /// </summary>
        public const float ReviveRadius = 3f;
        public const float NodeAiDetectTargetCycle = 0.5f;
        public const float NodeAiReviveThresholdPortion = 0.5f;
        /// <summary>
        /// CommonUtils.IsNearPlayer and IsNearActiveLaunchPad both use this value as an inclusive
        /// limit, so a point exactly 25 away still counts as near.
        /// </summary>
        public const float NodeActiveDistance = 25f;
        public const float WanderCircleDistance = 2f;
        public const float WanderCircleRadius = 1f;
        public const float WanderSteeringForce = 0.5f;
    }
}
