/*
 * Tests single game rules against a fresh TestGame: who a unit may target, how attack range is
 * measured, how units near a point are grouped, how weighted random choice spreads its picks, and
 * when a node has enough energy to revive. Each test asserts directly on units, nodes and the
 * utility classes.
 */
using System.Collections.Generic;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameRuleTests
    {
        [Fact]
        public void ValidTargetIsAnotherLivingUnitOnTheSideItTargetsAndAHealerSkipsFullHealth()
        {
            var game = new TestGame();
            Unit unit = game.PlayerNode.UnitList[0];
            Unit ally = game.PlayerNode.UnitList[1];
            Unit enemy = WorldTests.SpawnDummy(game, new Vector2(10, 0));
            game.Frames(1);
            Assert.True(unit.IsValidTarget(enemy));
            Assert.False(unit.IsValidTarget(ally));

            // Negative damage with ally targeting turns the unit toward allies, so the enemy no
            // longer qualifies, and neither does an ally at full health.
            unit.IsToTargetAlly = true;
            unit.AttackDamage = -25;
            Assert.False(unit.IsValidTarget(enemy));
            Assert.False(unit.IsValidTarget(ally));
            // Once both are wounded, the ally becomes a valid target, but the unit itself stays
            // excluded even though it is hurt.
            ally.Damaged(30);
            unit.Damaged(30);
            Assert.True(unit.IsValidTarget(ally));
            Assert.False(unit.IsValidTarget(unit));

            unit.IsToTargetAlly = false;
            unit.AttackDamage = 25;
            enemy.Killed();
            Assert.False(unit.IsValidTarget(enemy));
        }

        [Fact]
        public void AttackRangeIsMeasuredFromEdgeToEdge()
        {
            var game = new TestGame();
            Unit unit = game.SpawnUnit(game.PlayerNode, new Vector2(10, 0));
            Unit target = game.SpawnUnit(game.PlayerNode, new Vector2(11.28f, 0));
            // Centres 1.28 apart count as in range and centres 1.32 apart do not, so the
            // edge-to-edge limit lies between those two gaps. A null target is simply out of
            // range.
            Assert.True(unit.IsInAttackRange(target));
            target.transform.position = new Vector3(11.32f, 0);
            Assert.False(unit.IsInAttackRange(target));
            Assert.False(unit.IsInAttackRange(null));
        }

        [Fact]
        public void UnitsInRadiusSplitIntoAlliesAndOthersWithNeutralsAlliedAndCorpsesApart()
        {
            HashSet<Unit> Set(params Unit[] units) => new HashSet<Unit>(units);
            var game = new TestGame();
            var center = new Vector2(10, 0);
            Unit player = game.SpawnUnit(game.PlayerNode, center);
            Unit neutral = WorldTests.SpawnDummy(game, new Vector2(11, 0));
            Unit otherNeutral = WorldTests.SpawnDummy(game, new Vector2(10, 1));
            Unit corpse = game.SpawnCorpse(new Vector2(9, 0));

            // The third argument set to true keeps living units, false keeps only corpses, and
            // leaving it out keeps both. With a node given, a fifth argument of true keeps that
            // node's side and leaving it out keeps the rest. The two neutrals come from different
            // nodes, yet they fall on the same side.
            Assert.Equal(Set(player), Set(UnitUtils.GetUnitsInRadius(center, 2, true, game.PlayerNode, true)));
            Assert.Equal(Set(neutral, otherNeutral), Set(UnitUtils.GetUnitsInRadius(center, 2, true, game.PlayerNode)));
            Assert.Equal(Set(neutral, otherNeutral), Set(UnitUtils.GetUnitsInRadius(center, 2, true, neutral.NodeToFollow, true)));
            Assert.Equal(Set(corpse), Set(UnitUtils.GetUnitsInRadius(center, 2, false)));
            Assert.Equal(Set(player, neutral, otherNeutral, corpse), Set(UnitUtils.GetUnitsInRadius(center, 2)));
        }

        [Fact]
        public void RandomChooseNeverPicksAZeroWeightAndPicksTheOthersInProportion()
        {
            // The fixed seed makes the 4000 draws repeatable. Weights 1 and 3 out of a total of 4
            // predict about 1000 and 3000 picks, and 150 either way is allowed.
            UnityEngine.Random.InitState(5);
            var counts = new int[4];
            for (int i = 0; i < 4000; i++)
            {
                counts[RandomUtils.RandomChoose(new[] { 0, 1, 2, 3 }, new[] { 0f, 1f, 0f, 3f })]++;
            }
            Assert.Equal(0, counts[0] + counts[2]);
            Assert.InRange(counts[1], 850, 1150);
            Assert.InRange(counts[3], 2850, 3150);
        }

        [Fact]
        public void NodeRevivesOnlyWithTheCostInEnergyAndRefillsUpToTheMaximum()
        {
            Node node = new TestGame().PlayerNode;
            // One short of the cost cannot revive, and one more point reaches the cost exactly. A
            // refill far past the maximum is clamped to the maximum, which also counts as full.
            node.ReviveEnergy = Parameters.ReviveEnergyCost - 1;
            Assert.False(node.CanRevive());
            node.RefillEnergy(1);
            Assert.True(node.CanRevive());
            node.RefillEnergy(Parameters.ReviveMaxEnergy);
            Assert.Equal(Parameters.ReviveMaxEnergy, node.ReviveEnergy);
            Assert.True(node.IsEnergyFull());
        }
    }
}
