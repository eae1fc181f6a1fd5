/*
 * Tests effects, audio, UI widgets, cameras, pooling and colour picking. Tests that need the whole
 * game build a TestGame and advance it with Frames or Seconds. Others call Inactive, which resets
 * the engine and makes an inactive object, set its fields, then call Wake to activate it and run
 * one engine step, and drive it further with Steps. Keeping the object inactive until it is wired
 * means its components first run with every field already set.
 */
using System.Linq;
using IxriRen.RightClick.Animation;
using IxriRen.RightClick.Animations;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Player;
using IxriRen.RightClick.ProcGen;
using IxriRen.RightClick.Ui;
using IxriRen.RightClick.Units;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EffectTests
    {
        [Fact]
        public void EffectIsRecycledAtAnimationEndTimedAnewEachSpawnOrDestroyedWithoutPool()
        {
            var game = new TestGame();
            // The spark's animation is expected to end between 0.1 and 0.3 s after spawning and
            // send the spark back to its pool; the second pass shows the timing restarts on reuse.
            GameObject spark = ObjectPool.Instance.Spawn("Spark");
            for (int i = 0; i < 2; i++)
            {
                game.Seconds(0.1f);
                Assert.True(spark.activeSelf);
                game.Seconds(0.2f);
                Assert.False(spark.activeSelf);
                Assert.Same(spark, ObjectPool.Instance.Spawn("Spark"));
            }
            // With no pool name the same end of animation destroys the spark instead of recycling
            // it.
            spark.GetComponent<DestroyOnAnimationEnd>().PooledObjectName = "";
            game.Seconds(0.3f);
            Assert.False(spark);
        }

        [Fact]
        public void ReenablingRebindsTheAnimatorsAndClearsTheirParameters()
        {
            GameObject obj = Inactive();
            obj.AddComponent<RestartAnimatorOnEnabled>();
            var animator = obj.AddComponent<Animator>();
            Wake(obj);
            animator.SetBool("IsAlive", true);
            // Turning the object off and on is expected to rebind the animator, dropping the
            // IsAlive value set before.
            obj.SetActive(false);
            obj.SetActive(true);
            Assert.False(animator.GetBool("IsAlive"));
        }

        [Fact]
        public void FadeShowsOverTheFadeDurationAndASecondFadeGoesBack()
        {
            GameObject obj = Inactive();
            var fader = obj.AddComponent<ScreenFader>();
            fader.ImageFade = obj.AddComponent<Image>();
            fader.FadeDuration = 1f;
            Wake(obj);
            fader.Fade();
            Steps(26);
            Assert.Equal(0.5f, fader.ImageFade.color.a, 3);
            Steps(50);
            Assert.Equal(1f, fader.ImageFade.color.a, 3);
            // A second Fade reverses direction: from full it is back at half after the same 26
            // steps.
            fader.Fade();
            Steps(26);
            Assert.Equal(0.5f, fader.ImageFade.color.a, 3);
        }

        [Fact]
        public void OnlyAVisibleGiantPlaysItsStepSound()
        {
            var game = new TestGame();
            Unit giant = Object.Instantiate(game.Scene.BossGenerator.BossPrefabs[0]);
            game.Frames(1);
            // As a warrior the unit plays no giant step; as a giant at x 100 it is off camera and
            // silent; only at the origin, in view, is the clip logged.
            giant.Type = UnitType.Warrior;
            giant.Animator.PlayStepSound();
            giant.Type = UnitType.Giant;
            giant.transform.position = new Vector3(100, 0);
            giant.Animator.PlayStepSound();
            Assert.DoesNotContain("Giant_step", AudioSource.Log);
            giant.transform.position = Vector3.zero;
            giant.Animator.PlayStepSound();
            Assert.Contains("Giant_step", AudioSource.Log);
        }

        [Fact]
        public void CameraShakesAreNewInstancesWithTheirMagnitudeAndRoughness()
        {
            // Each read of a property is expected to build a new shake, so changing one cannot
            // alter the next.
            var attack = CustomCameraShakes.SmallGiantAttack;
            var revive = CustomCameraShakes.Revive;
            Assert.Equal((1f, 3f, Vector3.one, Vector3.one), (attack.Magnitude, attack.Roughness, attack.PositionInfluence, attack.RotationInfluence));
            Assert.Equal((1f, 1f, Vector3.one, Vector3.one), (revive.Magnitude, revive.Roughness, revive.PositionInfluence, revive.RotationInfluence));
            Assert.NotSame(attack, CustomCameraShakes.SmallGiantAttack);
            Assert.NotSame(revive, CustomCameraShakes.Revive);
        }

        [Fact]
        public void MusicAndSfxUseSettingsVolumeLowPriorityRepeatsWaitAndLoopsStopOnce()
        {
            var game = new TestGame(setup: scene =>
            {
                Settings.Current.MasterVolume = 0.5f;
                Settings.Current.SfxVolume = 0.4f;
            });
            var audio = game.GameManager.AudioManager;
            // 0.5 master × 0.4 SFX gives 0.2; music starts at 0.5 master × 0.5 music = 0.25, and
            // becomes 0.5 once music is set to 1 and Refresh applies it.
            Assert.Equal(0.2f, audio.SfxSource.volume, 4);
            // The music plays from the scene's start at master x music volume, and follows a change.
            Assert.True(audio.BgmSource.isPlaying);
            Assert.Contains("Music", AudioSource.Log);
            Assert.Equal(0.25f, audio.BgmSource.volume, 4);
            Settings.Current.BgmVolume = 1f;
            Settings.Refresh();
            Assert.Equal(0.5f, audio.BgmSource.volume, 4);
            const string clip = "Laser_ricochet";
            audio.PlaySfx(clip);
            // A low-priority play of a clip just played is dropped, and still is 4 frames later,
            // while a different clip plays; after 6 frames in all the same clip is accepted again.
            audio.PlaySfxLowPriority(clip);
            game.Frames(4);
            audio.PlaySfxLowPriority(clip);
            audio.PlaySfxLowPriority("Spark");
            Assert.Single(AudioSource.Log, clip);
            Assert.Contains("Spark", AudioSource.Log);
            game.Frames(2);
            audio.PlaySfxLowPriority(clip);
            Assert.Equal(2, AudioSource.Log.Count(name => name == clip));

            var sound = audio.PlayLoop("StatisticsNumber_tick", 0.5f);
            // The looping sound is taken to be on the last AudioSource under the audio manager.
            var source = audio.GetComponentsInChildren<AudioSource>()[^1];
            Assert.True(source.loop && source.isPlaying);
            Assert.Equal(0.5f, source.pitch);
            sound.SetPitch(1.2f);
            sound.Finish();
            Assert.False(source.isPlaying);
            // Finish acts once: a source started again keeps playing.
            source.Play();
            sound.Finish();
            // After finishing, the handle has no effect: a later SetPitch leaves the pitch at 1.2.
            sound.SetPitch(2f);
            Assert.True(source.isPlaying);
            Assert.Equal(1.2f, source.pitch);
        }

        [Fact]
        public void BarMovesAtLerpSpeedWithoutOvershootAndJumpsWhenInstant()
        {
            GameObject obj = Inactive();
            var bar = obj.AddComponent<Bar>();
            bar.ImageBar = obj.AddComponent<Image>();
            bar.LerpSpeed = 1f;
            Wake(obj);
            // The image starts full, at 1; at LerpSpeed 1 it falls 0.02 a step, to 0.8 after 10
            // steps, and 30 more would reach 0.2 but it stops at 0.49; rising to 0.69, 5 steps add
            // 0.1 to give 0.59.
            bar.SetValue(0.49f);
            Steps(10);
            Assert.Equal(0.8f, bar.ImageBar.fillAmount, 4);
            Steps(30);
            Assert.Equal(0.49f, bar.ImageBar.fillAmount);
            bar.SetValue(0.69f);
            Steps(5);
            Assert.Equal(0.59f, bar.ImageBar.fillAmount, 4);
            bar.SetValueInstant(0.9f);
            Assert.Equal(0.9f, bar.ImageBar.fillAmount);
        }

        [Fact]
        public void HealthBarColourChangesAtTheThresholds()
        {
            var bar = new TestGame().GameManager.UiManager.BossHealthBar;
            // 0.3 still counts as yellow; only below it, as at 0.29, does the bar turn red.
            foreach ((float value, Color color) in new[] { (0.6f, Color.green), (0.3f, Color.yellow), (0.29f, Color.red) })
            {
                bar.SetValue(value);
                Assert.Equal(color, bar.ImageValueBar.color);
            }
        }

        [Fact]
        public void TimerTextCountsWhileActiveAndFreezesWhenStopped()
        {
            var game = new TestGame();
            var timer = game.GameManager.Timer;
            game.Seconds(1);
            Assert.Equal("00:01.02", timer.TextTimer.text);
            timer.StopTimer();
            game.Seconds(1);
            Assert.Equal("00:01.02", timer.TextTimer.text);
            // Minutes, seconds and hundredths, each two digits: 125.5 s is 2 minutes, 5 seconds
            // and 50 hundredths.
            Assert.Equal("02:05.50", timer.ConvertTimeToString(125.5f));
        }

        [Fact]
        public void CursorShowsThePressedTextureFromLeftPressUntilRelease()
        {
            var game = new TestGame();
            var cursor = Object.FindObjectOfType<CursorManager>();
            Assert.Same(cursor.TextureCursorIdle, Cursor.CurrentTexture);
            // The press and release commands act on button 0, the left button; the texture follows
            // within two frames of the press and one of the release.
            game.Command("press 0");
            game.Frames(2);
            Assert.Same(cursor.TextureCursorPressed, Cursor.CurrentTexture);
            game.Command("release 0");
            game.Frames(1);
            Assert.Same(cursor.TextureCursorIdle, Cursor.CurrentTexture);
        }

        [Fact]
        public void ValueDisplayShowsTheSliderAsAWholeNumberFromTheStart()
        {
            GameObject obj = Inactive();
            var display = obj.AddComponent<ValueDisplay>();
            display.TextField = obj.AddComponent<Text>();
            display.Slider = obj.AddComponent<Slider>();
            // The value is set while inactive; on waking the display shows it rounded to the
            // nearest whole number, 3.6 as 4, and it follows later changes, 7.2 as 7.
            display.Slider.value = 3.6f;
            Wake(obj);
            Assert.Equal("4", display.TextField.text);
            display.Slider.value = 7.2f;
            Assert.Equal("7", display.TextField.text);
        }

        [Fact]
        public void BossIndicatorHidesWhileTheBossIsOnScreenElsePointsFromTheEdge()
        {
            var game = new TestGame();
            var ui = game.GameManager.UiManager;
            var boss = new GameObject("Boss");
            // At x 5 the boss is in the camera's view, so the arrow and the distance stay hidden.
            boss.transform.position = new Vector3(5, 0);
            ui.SetBossTarget(boss);
            ui.ToggleBossUi(true);
            game.Frames(2);
            var indicator = ui.BossIndicator;
            Assert.False(indicator.ObjectArrow.activeSelf);
            Assert.False(indicator.TextDistance.gameObject.activeSelf);

            boss.transform.position = new Vector3(60, 0);
            game.Frames(1);
            Assert.True(indicator.ObjectArrow.activeSelf);
            Assert.True(indicator.ObjectArrow.transform.up.x > 0.99f);
            // At x 60 the arrow points along +x, the text gives the distance to two decimals, and
            // the indicator sits at x 1250 of the 1280-wide screen, 30 pixels in, with y kept 30
            // pixels inside the 720 height.
            Assert.Equal("60.00 m", indicator.TextDistance.text);
            Assert.Equal(1250f, indicator.transform.position.x, 2);
            Assert.InRange(indicator.transform.position.y, 30f, 690f);
        }

        [Fact]
        public void SpectatorMovesAtMaxSpeedEvenDiagonallyAndZoomsNoCloserThanATenth()
        {
            GameObject obj = Inactive();
            var spectator = obj.AddComponent<SpectatorCamera>();
            var camera = spectator.MainCamera = obj.AddComponent<Camera>();
            spectator.MaxMoveSpeed = 0.5f;
            spectator.ZoomSpeed = 2f;
            Wake(obj);
            // An axis of 1 moves 0.5 a step, the full MaxMoveSpeed; with both axes at 1 the step
            // is still 0.5 long, not about 0.71.
            Input.SetAxis("Horizontal", 1f);
            Steps(1);
            Assert.Equal(new Vector3(0.5f, 0), obj.transform.position);
            Input.SetAxis("Vertical", 1f);
            Steps(1);
            Assert.Equal(0.5f, Vector3.Distance(new Vector3(0.5f, 0), obj.transform.position), 4);
            // Holding Z shrinks the size by ZoomSpeed × 0.02 = 0.04 a step, 5 to 4.96; from 0.15,
            // three steps would reach 0.03 but stop at 0.1, and X then grows it by 0.04 to 0.14.
            Input.SetKey(KeyCode.Z, true);
            Steps(1);
            Assert.Equal(4.96f, camera.orthographicSize, 4);
            camera.orthographicSize = 0.15f;
            Steps(3);
            Assert.Equal(0.1f, camera.orthographicSize);
            Input.SetKey(KeyCode.Z, false);
            Input.SetKey(KeyCode.X, true);
            Steps(1);
            Assert.Equal(0.14f, camera.orthographicSize, 4);
        }

        [Fact]
        public void PoolGivesBackARecycledObjectAtTheNewPlaceElseMakesANewOne()
        {
            new TestGame();
            var pool = ObjectPool.Instance;
            // A recycled spark is reactivated and moved to the new position; a spawn while none is
            // free makes a new one from the prefab.
            GameObject spark = pool.Spawn("Spark", new Vector3(1, 2));
            pool.Recycle("Spark", spark);
            Assert.False(spark.activeSelf);
            Assert.Same(spark, pool.Spawn("Spark", new Vector3(3, 4)));
            Assert.True(spark.activeSelf);
            Assert.Equal(new Vector3(3, 4), spark.transform.position);
            GameObject fresh = pool.Spawn("Spark");
            Assert.NotSame(spark, fresh);
            Assert.NotNull(fresh.GetComponent<DestroyOnAnimationEnd>());
        }

        [Fact]
        public void LeastUsedColourIsPickedUnusedOnesFreeUpAndFixedPlayerColourIsUncounted()
        {
            var colors = new GameObject("Colors").AddComponent<ColorManager>();
            colors.IsFixedColorForPlayerMode = true;
            Assert.Equal(1, colors.GetPlayerColorIndex());
            var picks = Enumerable.Range(0, 21).Select(i => colors.GetRandomColorIndexLeastUsed());
            // The 21 colours of computer nodes (2 to 22, never the player's 1) are each used once
            // before any twice.
            Assert.Equal(Enumerable.Range(2, 21), picks.OrderBy(i => i));
            colors.IsFixedColorForPlayerMode = false;
            Assert.InRange(colors.GetPlayerColorIndex(), 2, 22);
            // Twice, as a tie among all would not give the same colour again.
            for (int i = 0; i < 2; i++)
            {
                colors.UnuseColor(7);
                Assert.Equal(7, colors.GetRandomColorIndexLeastUsed());
            }
        }

        private static GameObject Inactive()
        {
            // Resetting the engine first clears state left by earlier tests before the new object
            // is made.
            Engine.Reset();
            var obj = new GameObject("Standalone");
            // Inactive until Wake, so fields can be set before the components first run.
            obj.SetActive(false);
            return obj;
        }

        private static void Wake(GameObject obj)
        {
            obj.SetActive(true);
            // One step after activating lets start-up code run before the test checks anything.
            Engine.Step();
        }

        private static void Steps(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step();
            }
        }
    }
}
