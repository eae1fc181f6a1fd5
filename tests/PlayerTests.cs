/*
 * Drives the player's side through TestGame's text commands and clicks: moving the squad with the
 * left button, reviving corpses with the right button, losing once every squad unit dies, and
 * showing or hiding tutorial tips. Sounds are checked through AudioSource.Log, and results are
 * checked on the game manager and its UI.
 */
using IxriRen.RightClick.Units;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        [Fact]
        public void SquadFollowsTheCursorOnlyWhileTheLeftButtonIsHeld()
        {
            var game = new TestGame();
            // With the cursor at (6, 0) and button 0 held, the squad gathers within 1 of the
            // cursor over three seconds, and the order plays the Command sound.
            game.Command("move 6 0");
            game.Command("press 0");
            game.Seconds(3);

            Assert.True(Vector2.Distance(game.GameManager.Player.UnitsBounds.center, new Vector2(6, 0)) < 1f);
            Assert.Contains("Command", AudioSource.Log);

            // After release, the cursor moves to the other side, yet the squad stays near (6, 0),
            // which shows that following needs the held button.
            game.Command("release 0");
            game.Command("move -6 0");
            game.Seconds(2);

            Assert.True(Vector2.Distance(game.GameManager.Player.UnitsBounds.center, new Vector2(6, 0)) < 1f);
        }

        [Fact]
        public void RightClickRevivesCorpsesInTheCircleWithEnergyAndFailsWithout()
        {
            var game = new TestGame();
            Unit corpse = game.SpawnCorpse(new Vector2(1, 0));
            Unit farCorpse = game.SpawnCorpse(new Vector2(8, 0));
            // Only the corpse within the squad's circle revives. It joins the player's node with
            // its ally circle shown, the node grows from three units to four, and the node is left
            // with 20 energy.
            game.Click(1);

            Assert.True(corpse.IsAlive);
            Assert.Same(game.PlayerNode, corpse.NodeToFollow);
            Assert.True(corpse.UnitGraphics.SpriteAllyCircle.enabled);
            Assert.False(farCorpse.IsAlive);
            Assert.Equal(4, game.PlayerNode.UnitList.Count);
            Assert.Equal(20, game.PlayerNode.ReviveEnergy);
            Assert.Contains("Revive", AudioSource.Log);

            // With the energy set to 10, the revive fails, the energy is untouched and the failure
            // sound plays.
            game.PlayerNode.ReviveEnergy = 10;
            Unit lastCorpse = game.SpawnCorpse(new Vector2(0, 1));
            game.Click(1);

            Assert.False(lastCorpse.IsAlive);
            Assert.Equal(10, game.PlayerNode.ReviveEnergy);
            Assert.Contains("Revive_fail", AudioSource.Log);
        }

        [Fact]
        public void SquadThatDiesOutEndsTheGameWithMissionFailed()
        {
            var game = new TestGame();
            // ToArray copies the list first, because a killed player unit leaves its node's list
            // while the loop is still running.
            foreach (Unit unit in game.PlayerNode.UnitList.ToArray())
            {
                unit.Killed();
            }
            game.Seconds(5);

            Assert.True(game.GameManager.IsGameover);
            Assert.False(game.GameManager.IsWin);
            Assert.Equal("Mission Failed", game.GameManager.UiManager.TextEndTitle.text);
            Assert.Contains("Gameover_lose", AudioSource.Log);
        }

        [Fact]
        public void TutorialTipsShowUntilTheirClickAndNotAtAllWhenTheSettingIsOff()
        {
            var game = new TestGame();
            var tutorial = game.Scene.Tutorial;
            Assert.True(tutorial.LeftClickTip.activeSelf);
            game.Click(0);
            Assert.False(tutorial.LeftClickTip.activeSelf);

            // A corpse in reach brings up the right-click tip within two frames, and the click
            // that revives it hides the tip.
            game.SpawnCorpse(new Vector2(1, 0));
            game.Frames(2);
            Assert.True(tutorial.RightClickTip.activeSelf);
            game.Click(1);
            Assert.False(tutorial.RightClickTip.activeSelf);

            // After the first revive the tip stays away for the next corpse.
            game.SpawnCorpse(new Vector2(0, 1));
            game.Frames(2);
            Assert.False(tutorial.RightClickTip.activeSelf);

            // With the tutorial setting off, neither tip appears, even when a corpse lies in
            // reach.
            var gameOff = new TestGame(isShowTutorial: false);
            gameOff.SpawnCorpse(new Vector2(1, 0));
            gameOff.Frames(2);
            Assert.False(gameOff.Scene.Tutorial.LeftClickTip.activeSelf);
            Assert.False(gameOff.Scene.Tutorial.RightClickTip.activeSelf);
        }
    }
}
