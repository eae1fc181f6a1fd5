/*
 * Queries the 2D physics world for units, corpses, power-ups and environment colliders within a
 * circle. All unit queries pass through FindUnits. FindUnits turns overlap hits into Unit
 * components and, when given a node, keeps either that node's allies or everyone else. The caller
 * chooses living units or corpses through the layer mask.
 */
using System.Collections.Generic;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Powerups;
using IxriRen.RightClick.Units;
using UnityEngine;

namespace IxriRen.RightClick.Utils
{
    public static class UnitUtils
    {
        /// <summary>
        /// Every unit and corpse in the circle.
        /// </summary>
        public static Unit[] GetUnitsInRadius(Vector2 position, float radius)
        {
            // This query combines both layers, 256 | 512 = 768, so it returns living units and
            // corpses alike, with no node filter.
            return FindUnits(position, radius, Parameters.LayerMaskUnit | (1 << Parameters.LayerCorpse), null, false);
        }

        /// <summary>
        /// Living units (or corpses when isAlive is false). Given a node, isAlly keeps that node's
        /// allies (same node, or both neutral), otherwise everyone else.
        /// </summary>
        public static Unit[] GetUnitsInRadius(Vector2 position, float radius, bool isAlive, Node node = null, bool isAlly = false)
        {
            return FindUnits(position, radius, GetLayerMask(isAlive), node, isAlly);
        }

        public static Unit GetAnyUnitInRadius(Vector2 position, float radius, bool isAlive, Node node = null, bool isAlly = false)
        {
            Unit[] units = GetUnitsInRadius(position, radius, isAlive, node, isAlly);
            // This returns the first overlap hit, not the nearest one, and null when nothing
            // matches.
            return units.Length > 0 ? units[0] : null;
        }

        public static Powerup GetAnyPowerupInRadius(Vector2 position, float radius)
        {
            // No layer mask is passed, so every layer is searched and the first collider that
            // carries a Powerup component wins.
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(position, radius))
            {
                Powerup powerup = collider.GetComponent<Powerup>();
                if (powerup) return powerup;
            }
            return null;
        }

        public static Collider2D[] GetEnvironmentInRadius(Vector2 position, float radius)
        {
            return Physics2D.OverlapCircleAll(position, radius, Parameters.LayerMaskEnvironment);
        }

        private static int GetLayerMask(bool isAlive)
        {
            return isAlive ? Parameters.LayerMaskUnit : 1 << Parameters.LayerCorpse;
        }

        private static Unit[] FindUnits(Vector2 position, float radius, int layerMask, Node node, bool isAlly)
        {
            var units = new List<Unit>();
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(position, radius, layerMask))
            {
                Unit unit = collider.GetComponent<Unit>();
                // Colliders on the unit or corpse layers that carry no Unit component are skipped.
                if (!unit) continue;

                if (node)
                {
                    // For example, a neutral node asking for allies gets its own units plus the
                    // neutral units of every other node. A non-neutral node gets only the units
                    // that follow it.
                    bool isUnitAlly = unit.NodeToFollow == node || (node.IsNeutral && unit.IsNeutral());
                    // One test serves both modes: asking for allies keeps the matches, and asking
                    // for others keeps the non-matches.
                    if (isUnitAlly != isAlly) continue;
                }

                units.Add(unit);
            }
            return units.ToArray();
        }
    }
}
