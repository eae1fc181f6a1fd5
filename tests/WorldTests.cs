/*
 * Exercises the simulated world over many frames: attack timing and death, how a computer node
 * chases and returns, map layout and node replacement, energy orbs, the boss and its UI, and the
 * launch pad up to the win screen. Most tests place neutral dummies whose nodes sit far off at
 * (200, 200), so those units never act. Outcomes are read from scene queries, unit and node
 * fields, UI elements and the AudioSource log.
 */
using System.Linq;
using IxriRen.RightClick.Animation;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Powerups;
using IxriRen.RightClick.Units;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        // A unit of a node far away (neutral by default): the node sleeps, so the unit stands still and never fights back.
        internal static Unit SpawnDummy(TestGame game, Vector2 position, Node prefab = null)
        {
            return game.SpawnUnit(game.SpawnNode(prefab ?? game.NeutralNodePrefab, new Vector2(200, 200), 1), position);
        }

        [Fact]
        public void UnitHitsWhenItsAttackWindowEndsAndDiesAsACorpseOrForGoodAsAPlayerUnitOrOnItsLastLife()
        {
            var game = new TestGame();
            Unit attacker = game.SpawnUnit(game.PlayerNode, new Vector2(10, 0));
            // Attack cooldowns count from time 0, so nothing attacks in the first second.
            game.Seconds(1);
            // The target stands 1.2 away, within reach, so the order lands without any movement.
            Unit target = SpawnDummy(game, new Vector2(11.2f, 0));
            attacker.Attack(target);
            // No damage shows after 19 frames, and 25 damage shows by frame 21, so the hit lands
            // when the attack window closes rather than when the attack starts.
            game.Frames(19);
            Assert.Equal(100, target.Health);
            game.Frames(2);
            Assert.Equal(75, target.Health);

            // Healing 50 from 75 would give 125, but health stops at 100.
            target.Damaged(-50);
            Assert.Equal(100, target.Health);
            target.Killed();
            Assert.False(target.IsAlive);
            // A killed neutral stays active on the corpse layer, so it can still be revived.
            Assert.Equal(Parameters.LayerCorpse, target.gameObject.layer);
            // Each revive takes a life; a unit dies for good on its last one.
            for (int life = 2; life <= Parameters.MaxUnitLives; life++)
            {
                Assert.True(target.gameObject.activeSelf);
                target.NodeToFollow.RegisterUnit(target);
                target.Killed();
            }
            Assert.False(target.gameObject.activeSelf);

            // A player unit has no corpse stage: it is deactivated at once and dropped from its
            // node's list.
            attacker.Killed();
            Assert.False(attacker.gameObject.activeSelf);
            Assert.DoesNotContain(attacker, game.PlayerNode.UnitList);
        }

        [Fact]
        public void ComputerNodePursuesWhatItSeesGoesHomeWithNothingInSightAndSleepsFarFromThePlayer()
        {
            var game = new TestGame();
            Node node = game.SpawnNode(game.EnemyNodePrefab, new Vector2(10, 0), 3);
            // This node sits 28 below the player, which is far enough for it to sleep, and it is
            // checked at the end.
            Node farNode = game.SpawnNode(game.EnemyNodePrefab, new Vector2(0, -28), 1);
            Unit dummy = SpawnDummy(game, new Vector2(10, 6));
            // The loop waits up to 100 frames for the alert sound, so a node that never notices
            // the dummy fails the test instead of hanging it. Exactly one aggro mark must appear.
            for (int i = 0; i < 100 && !AudioSource.Log.Contains("Warrior_alert"); i++)
            {
                game.Frames(1);
            }
            Assert.Single(Object.FindObjectsOfType<DestroyOnAnimationEnd>(), mark => mark.PooledObjectName == "AggroMark");
            game.Seconds(1);
            Assert.True(node.transform.position.y > 1.5f);

            // Moving the dummy 60 away takes it out of sight. The node then returns to within 1.5
            // of its home, and it does not alert a second time.
            dummy.transform.position = new Vector3(10, 60);
            game.Seconds(4);
            Assert.True(Vector2.Distance(node.transform.position, new Vector2(10, 0)) < 1.5f);
            Assert.Single(AudioSource.Log, sound => sound == "Warrior_alert");
            Assert.True(node.UnitList[0].enabled && node.UnitList[0].Ai.enabled);
            Assert.False(farNode.UnitList[0].enabled || farNode.UnitList[0].Ai.enabled);
        }

        [Fact]
        public void MapKeepsEnvironmentApartAndNodesAtTotalAndADeadNodeDropsItsEnergyAsOrbsAndIsReplaced()
        {
            // Shrinking the map to 16 by 16 while placing 56 boxes crowds them, which tests the
            // layout under pressure.
            var game = new TestGame(isEmptyMap: false, setup: scene =>
            {
                var map = scene.MapGenerator;
                map.MapMin = new Vector2(-8, -8);
                map.MapMax = new Vector2(8, 8);
                map.NumBuilding = 20;
                map.NumProp = 30;
                map.NumPool = 6;
            });
            var boxes = Object.FindObjectsOfType<BoxCollider2D>();
            foreach (var (name, count) in new[] { ("Building", 20), ("Prop", 30), ("Pool", 6) })
            {
                var kind = boxes.Where(box => box.name == name + "(Clone)").Select(box => box.bounds).ToArray();
                Assert.Equal(count, kind.Length);
                for (int i = 0; i < count; i++)
                {
                    for (int j = i + 1; j < count; j++)
                    {
                        Vector3 gap = kind[i].center - kind[j].center;
                        Vector3 reach = kind[i].extents + kind[j].extents;
                        // Two boxes overlap only if the gap between their centres is within the
                        // summed extents on both axes. For example, centres 1 apart on x with
                        // extents of 0.6 each give a reach of 1.2, so those two must be apart on
                        // y.
                        Assert.True(Mathf.Abs(gap.x) > reach.x || Mathf.Abs(gap.y) > reach.y, name);
                    }
                }
            }

            game.Frames(1);
            // The map's nodes and the player's.
            int total = game.Scene.MapGenerator.TotalNodes + 1;
            Assert.Equal(total, Object.FindObjectsOfType<Node>().Length);
            // The test picks a node that carries energy, so that its death drops orbs.
            Node node = Object.FindObjectsOfType<Node>().First(n => n.ReviveEnergy > 0 && n != game.PlayerNode);
            // Dying on a building, the node must scatter its orbs around it.
            node.transform.position = boxes.First(box => box.name == "Building(Clone)").transform.position;
            int energy = node.ReviveEnergy;
            foreach (Unit unit in node.UnitList.ToArray())
            {
                unit.Killed();
            }
            var orbs = Object.FindObjectsOfType<EnergyOrb>();
            // Integer division gives the expected orb count: 40 energy at 10 per orb would mean 4
            // orbs. No orb may overlap an obstacle, even though the node died on a building.
            Assert.Equal(energy / orbs[0].Energy, orbs.Length);
            Assert.All(orbs, orb => Assert.Null(
                Physics2D.OverlapBox(orb.transform.position, orb.GetComponent<Collider2D>().bounds.size, 0, Parameters.LayerMaskObstacle)));

            game.Frames(1);
            // A destroyed object compares false, and the node count returns to the total, so a new
            // node has taken the dead one's place.
            Assert.False(node);
            Assert.Equal(total, Object.FindObjectsOfType<Node>().Length);
        }

        [Fact]
        public void EnergyOrbRefillsTheNodeOfALivingNonNeutralUnitAndStaysWhenItsEnergyIsFull()
        {
            var game = new TestGame();
            Unit dummy = SpawnDummy(game, new Vector2(3, 0));
            // The second dummy comes from an enemy node. Once killed, it shows that a corpse
            // cannot collect the orb.
            Unit corpse = SpawnDummy(game, new Vector2(3, 0), game.EnemyNodePrefab);
            game.Frames(1);
            corpse.Killed();
            GameObject orb = ObjectPool.Instance.Spawn("EnergyOrb", new Vector2(3, 0));
            game.Frames(5);
            // The orb stays, because neither the neutral dummy nor the corpse collects it.
            Assert.True(orb.activeSelf);
            Assert.Equal(0, dummy.NodeToFollow.ReviveEnergy);
            Assert.Equal(40, corpse.NodeToFollow.ReviveEnergy);

            game.Command("move 3 0");
            game.Command("press 0");
            game.Seconds(2);
            // Walking the squad onto the orb brings the player's energy to 50, and the energy bar
            // shows half.
            Assert.Equal(50, game.PlayerNode.ReviveEnergy);
            Assert.False(orb.activeSelf);
            Assert.Equal(0.5f, game.GameManager.UiManager.EnergyBar.ImageBar.fillAmount, 3);

            // At maximum energy a new orb is left on the ground, and the energy does not change.
            game.PlayerNode.ReviveEnergy = Parameters.ReviveMaxEnergy;
            GameObject fullOrb = ObjectPool.Instance.Spawn("EnergyOrb", new Vector2(3, 0));
            game.Seconds(1);
            Assert.True(fullOrb.activeSelf);
            Assert.Equal(Parameters.ReviveMaxEnergy, game.PlayerNode.ReviveEnergy);
        }

        [Fact]
        public void BossComesAtTheScoreGoalWithANamedUiThatFollowsItsHealthAndLeavesWithItWhenItDies()
        {
            var game = new TestGame();
            var ui = game.GameManager.UiManager;
            var generator = game.Scene.BossGenerator;
            game.SpawnUnit(game.PlayerNode, new Vector2(1, 0));
            game.Frames(2);
            // A second unit joining the player triggers the boss, while the first one alone does
            // not.
            Assert.DoesNotContain(Object.FindObjectsOfType<Unit>(), unit => unit.Type == UnitType.Giant);

            game.SpawnUnit(game.PlayerNode, new Vector2(-1, 0));
            game.Frames(2);
            Unit boss = Object.FindObjectsOfType<Unit>().Single(unit => unit.Type == UnitType.Giant);
            // The name must be one adjective and one first name from the generator's lists,
            // followed by ", the Giant".
            Assert.Matches($"^({string.Join("|", generator.Adjectives)}) ({string.Join("|", generator.FirstNames)}), the Giant$", ui.TextBossName.text);
            Assert.True(ui.TextBossName.gameObject.activeSelf && ui.BossHealthBar.gameObject.activeSelf && ui.BossIndicator.gameObject.activeSelf);

            // 100 damage must leave the boss bar at 0.75.
            boss.Damaged(100);
            game.Frames(1);
            Assert.Equal(0.75f, ui.BossHealthBar.ImageValueBar.fillAmount);

            boss.Killed();
            game.Frames(1);
            Assert.False(boss);
            Assert.False(ui.TextBossName.gameObject.activeSelf || ui.BossHealthBar.gameObject.activeSelf || ui.BossIndicator.gameObject.activeSelf);
        }

        [Fact]
        public void LaunchPadFillsOnlyUnderThePlayersUnitsAndLaunchesToMissionComplete()
        {
            var game = new TestGame();
            var pad = game.GameManager.LaunchPad;
            var ui = game.GameManager.UiManager;
            game.Command("move 20 0");
            game.Command("press 0");
            game.Seconds(8);
            // After eight seconds on the pad, the progress has only started, between 0.05 and 0.9.
            Assert.InRange(pad.Progress, 0.05f, 0.9f);

            // On the pad's corner, out of the squad's reach.
            Unit dummy = SpawnDummy(game, new Vector2(21.7f, 0.5f));
            // While a unit outside the squad stands on the pad, the progress holds still.
            game.Frames(1);
            float progress = pad.Progress;
            game.Seconds(1);
            Assert.Equal(progress, pad.Progress);

            // With the dummy gone, filling resumes and the game is won within four seconds. The
            // end screen shows the title, the timer's time and the unit counts five seconds later.
            dummy.Killed();
            game.Seconds(4);
            Assert.True(game.GameManager.IsWin);
            game.Seconds(5);
            Assert.Equal("Mission Complete", ui.TextEndTitle.text);
            Assert.Equal(game.GameManager.Timer.GetTimeString(), ui.TextEndTime.text);
            Assert.Equal(new[] { "x3", "x0", "x0", "x0", "x0" }, ui.TextUnitCounts.Select(text => text.text));
        }
    }
}
