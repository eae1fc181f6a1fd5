/*
 * Exercises game components end to end: each test starts a TestGame scene, adds objects with Place
 * or from the scene, sets their public fields, then advances time with Frames or Seconds and
 * asserts on positions, colours, texts, health or pool state. Place puts a fresh GameObject at a
 * point and returns the asked component, so each piece under test sits on its own object. Overlaps
 * and trigger messages come from the physics step, so tests move objects by setting their
 * transforms and then step at least one frame before they assert.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Environment;
using IxriRen.RightClick.Graphics;
using IxriRen.RightClick.Localization;
using IxriRen.RightClick.ProcGen;
using IxriRen.RightClick.Projectiles;
using IxriRen.RightClick.Ui;
using IxriRen.RightClick.Units;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ComponentTests
    {
        [Fact]
        public void SettingsPanelSavesLoadsResetsAndSwitchesShownTexts()
        {
            // Saving English in setup makes English the language the first frame shows, so the
            // label's first expected text is the English one.
            var game = new TestGame(setup: s =>
            {
                Settings.Current.Language = Languages.English;
                Settings.Save();
            });
            var label = game.GameManager.UiManager.EnergyBar.GetComponentInChildren<Text>();
            var menu = new GameObject("Settings");
            // The menu stays inactive while its controls and the title are wired, and is activated
            // only once every field is set.
            menu.SetActive(false);
            var panel = menu.AddComponent<SettingsPenal>();
            panel.SliderMasterVolume = menu.AddComponent<Slider>();
            panel.SliderBgmVolume = menu.AddComponent<Slider>();
            panel.SliderSfxVolume = menu.AddComponent<Slider>();
            panel.DropdownLanguage = menu.AddComponent<Dropdown>();
            panel.ToggleTutorial = menu.AddComponent<Toggle>();
            // With a multiplier of 10 the sliders work in tenths: master 5 and SFX 4 below give
            // 0.5 × 0.4 = 0.2 on the SFX source.
            panel.SliderMultiplier = 10;
            var title = new GameObject("Title").AddComponent<TextLoader>();
            title.transform.SetParent(menu.transform);
            title.UiText = title.gameObject.AddComponent<Text>();
            title.TextIdentifier = "SettingsTitle";
            menu.SetActive(true);
            game.Frames(1);
            Assert.Equal("Energy", label.text);

            panel.SliderMasterVolume.value = 5;
            panel.SliderSfxVolume.value = 4;
            Assert.Equal(0.2f, game.GameManager.AudioManager.SfxSource.volume, 4);
            // Every control applies at once, the panel's own texts included.
            panel.DropdownLanguage.value = (int)Languages.Spanish;
            Assert.Equal(("Energía", "Configuración"), (label.text, title.UiText.text));
            panel.ToggleTutorial.isOn = false;
            Assert.False(Settings.Current.IsShowTutorial);
            menu.SetActive(false);

            // Reads the saved file again, as a restart would.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            menu.SetActive(true);
            // The sliders come back as 5 and 4, the saved volumes scaled up again by the
            // multiplier, not as 0.5 and 0.4.
            Assert.Equal(new[] { 5f, 4f }, new[] { panel.SliderMasterVolume.value, panel.SliderSfxVolume.value });
            Assert.Equal((int)Languages.Spanish, panel.DropdownLanguage.value);
            Assert.False(panel.ToggleTutorial.isOn);

            // ResetDefault is expected to change Settings.Current itself, not only the controls on
            // the panel.
            panel.ResetDefault();
            var settings = Settings.Current;
            Assert.Equal(new[] { 1f, 0.5f, 1f }, new[] { settings.MasterVolume, settings.BgmVolume, settings.SfxVolume });
            Assert.Equal(Translation.DetectSystemLanguage(), settings.Language);
            Assert.True(settings.IsShowTutorial);
        }

        [Fact]
        public void TranslationCoversEachLanguageUnknownIdsAndSystemFallback()
        {
            var game = new TestGame();
            var loader = game.Scene.Tutorial.LeftClickTip.GetComponent<TextLoader>();
            // Text i is the one expected for the language whose enum value is i, so the loop
            // covers values 0 to 3.
            var texts = new[] { "Move", "Mover", "移動", "移动" };
            for (int i = 0; i < texts.Length; i++)
            {
                Settings.Current.Language = (Languages)i;
                loader.LoadText();
                Assert.Equal(texts[i], loader.UiText.text);
            }
            // An identifier with no entry is expected to give the same text as the last load did,
            // the one for value 3.
            loader.TextIdentifier = "NoSuchText";
            loader.LoadText();
            Assert.Equal("移动", loader.UiText.text);

            var culture = CultureInfo.CurrentUICulture;
            try
            {
                // French has no language of its own and falls back to English; Spanish and
                // Traditional Chinese cultures map to their own languages.
                var expected = new[] { ("fr-FR", Languages.English), ("es-ES", Languages.Spanish), ("zh-TW", Languages.ChineseTraditional) };
                foreach (var (name, language) in expected)
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(name);
                    Assert.Equal(language, Translation.DetectSystemLanguage());
                }
            }
            finally
            {
                // Restoring the culture keeps this change from reaching other tests that read the
                // system language.
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void IceSlipsPoolSlowsAndObscurityFadesForPlayerUnitsOnly()
        {
            var game = new TestGame();
            // Each zone is a trigger box of the default 1 by 1 size, with the component under test
            // on the same object.
            T Zone<T>(float x, float y) where T : Component
            {
                var zone = Place<BoxCollider2D>(x, y);
                zone.isTrigger = true;
                return zone.gameObject.AddComponent<T>();
            }
            Zone<Ice>(10, 0);
            Zone<Pool>(-10, 0);
            var cover = Zone<SpriteRenderer>(0, 10);
            cover.gameObject.AddComponent<Obscurity>().Sprites = new[] { cover };
            var unit = game.PlayerNode.UnitList[0];

            // Setting the position and stepping one frame lets the physics step find the new
            // overlap and send the trigger messages before the check.
            unit.transform.position = new Vector3(10, 0);
            game.Frames(1);
            Assert.True(unit.IsSlippery);

            // Going straight from ice to pool makes one physics step send the exit for the ice and
            // then the enter for the pool.
            unit.transform.position = new Vector3(-10, 0);
            game.Frames(1);
            Assert.False(unit.IsSlippery);
            Assert.True(unit.IsSlowed);
            Assert.Equal(unit.MoveSpeed * Parameters.SlowedMultiplier, unit.GetMoveSpeed());

            // A unit of a far neutral node stands in the cover; the cover is expected to stay
            // opaque, as only player units fade it.
            game.SpawnUnit(game.SpawnNode(game.NeutralNodePrefab, new Vector2(200, 200), 1), new Vector2(0, 10));
            game.Frames(1);
            Assert.Equal(1f, cover.color.a);

            unit.transform.position = new Vector3(0, 10);
            game.Frames(1);
            Assert.False(unit.IsSlowed);
            Assert.Equal(Parameters.ObscurityTransparency, cover.color.a);

            // At the origin the unit is away from all three zones, so leaving the cover restores
            // full opacity.
            unit.transform.position = Vector3.zero;
            game.Frames(1);
            Assert.Equal(1f, cover.color.a);
        }

        [Fact]
        public void SpawnersPlaceObjectsAndReplaceThemAfterTheCooldown()
        {
            var game = new TestGame();
            var map = game.Scene.MapGenerator;
            // At finds spawned clones at exactly one point, so each spawner's output is counted
            // apart from the others.
            Transform[] At(float x, float y) => Object.FindObjectsOfType<Transform>()
                .Where(t => t.name.EndsWith("(Clone)") && t.position == new Vector3(x, y)).ToArray();

            var pooled = Place<ObjectSpawner>(-10, -5);
            pooled.ObjectPoolName = "EnergyOrb";
            pooled.SpawnCooldown = 1;
            var single = Place<ObjectSpawner>(-10, 5);
            // An empty pool name makes this spawner use its Prefab instead of drawing from a pool.
            single.ObjectPoolName = "";
            single.Prefab = map.PropPrefabs[0];
            single.SpawnCooldown = 1;
            Place<RandomObjectOnStart>(-5, 5).Prefabs = new[] { map.PropPrefabs[0], map.BuildingPrefabs[0] };
            game.Frames(1);
            Assert.Single(At(-5, 5));
            var orb = Assert.Single(At(-10, -5)).gameObject;
            // The orb goes back to its pool and the prop is destroyed; 0.9 s later neither spot is
            // filled, and by 1.1 s both one-second cooldowns have run out.
            ObjectPool.Instance.Recycle("EnergyOrb", orb);
            Object.Destroy(Assert.Single(At(-10, 5)).gameObject);
            game.Seconds(0.9f);
            Assert.Empty(At(-10, -5));
            Assert.Empty(At(-10, 5));
            game.Seconds(0.2f);
            // The pooled spawner is expected to reuse the very orb recycled above rather than make
            // another.
            Assert.True(orb.activeSelf);
            Assert.Single(At(-10, 5));

            var spawner = Place<NodeSpawner>(15, 5);
            spawner.NodePrefab = game.EnemyNodePrefab;
            spawner.SpawnCooldown = 1;
            Place<NodeSpawner>(100, 100).NodePrefab = game.EnemyNodePrefab;
            Node[] Near() => Object.FindObjectsOfType<Node>()
                .Where(n => Vector2.Distance(n.transform.position, spawner.transform.position) < 1).ToArray();
            game.Frames(2);
            Assert.Equal(2, Object.FindObjectsOfType<Node>().Length);
            // ToArray copies the units so the loop is unaffected if Killed changes UnitList; with
            // every unit dead, the node near the spawner is expected to go and be replaced after
            // the cooldown.
            foreach (var unit in Assert.Single(Near()).UnitList.ToArray())
            {
                unit.Killed();
            }
            game.Seconds(0.9f);
            Assert.Empty(Near());
            game.Seconds(0.2f);
            Assert.Single(Near());
        }

        [Fact]
        public void MoversLoopWaypointsAndWanderWithinBoundsAndSpeed()
        {
            var game = new TestGame();
            // The legs are 4, 4, 4 and about 5.66 back to the first point, so four arrivals take
            // 17.66 units, about 3.5 s at speed 5; 250 frames of 0.02 s, the step the projectile
            // numbers imply, give 5 s.
            var points = new[] { new Vector2(4, 10), new Vector2(4, 14), new Vector2(0, 14) };
            var follower = Place<FollowWaypoints>(0, 10);
            follower.Rigidbody = follower.gameObject.AddComponent<Rigidbody2D>();
            follower.Speed = 5;
            follower.Waypoints = points.Select(p => Place<Transform>(p.x, p.y)).ToArray();
            var wanderer = Place<WanderOnMap>(0, -10);
            wanderer.Rigidbody = wanderer.gameObject.AddComponent<Rigidbody2D>();
            wanderer.MoveSpeedMin = 2;
            wanderer.MoveSpeedMax = 4;
            wanderer.BoundMin = new Vector2(-3, -12);
            wanderer.BoundMax = new Vector2(3, -8);

            int reached = 0;
            for (int i = 0; i < 250; i++)
            {
                game.Frames(1);
                // Arrivals count in waypoint order, so a count above 3 needs the follower to reach
                // the first point again after the third, which shows it loops.
                if (Vector2.Distance(follower.transform.position, points[reached % 3]) < 0.6f)
                {
                    reached++;
                }
                Vector2 at = wanderer.transform.position;
                Assert.InRange(at.x, -3.1f, 3.1f);
                Assert.InRange(at.y, -12.1f, -7.9f);
                // Speed is checked every frame, so the wanderer must never stop or go outside its
                // range, even when it turns at a bound.
                Assert.InRange(wanderer.Rigidbody.velocity.magnitude, 2f, 4f);
            }
            Assert.True(reached > 3);
        }

        [Fact]
        public void ProjectilesHitOnlyNonAlliesAndExpireOnTime()
        {
            var game = new TestGame();
            var bullet = Place<Bullet>(0, -4);
            bullet.Rigidbody = bullet.gameObject.AddComponent<Rigidbody2D>();
            bullet.MoveSpeed = 10;
            // The target (3, 0) lies 5 away from (0, -4) along (0.6, 0.8); 20 frames give (2.4,
            // -0.8), 4 units on, so it moves 0.2 a frame at speed 10, a 0.02 s step, and after 26
            // frames it has passed 5 units and is expected to be gone.
            bullet.Initialize(new Vector2(3, 0));
            game.Frames(20);
            Assert.True(bullet.transform.position == new Vector3(2.4f, -0.8f));
            game.Frames(6);
            Assert.False(bullet);

            // Far nodes switch their units off, so these stand still.
            var team = game.SpawnNode(game.NeutralNodePrefab, new Vector2(200, 200), 1);
            var foes = game.SpawnNode(game.EnemyNodePrefab, new Vector2(-200, 200), 1);
            var source = team.UnitList[0];
            // Units stand 1.5 apart at y 50 with the ally between the two foes, so each projectile
            // crosses the ally on its way.
            var first = game.SpawnUnit(foes, new Vector2(-1.5f, 50));
            var ally = game.SpawnUnit(team, new Vector2(0, 50));
            var second = game.SpawnUnit(foes, new Vector2(1.5f, 50));

            var sphere = Place<AoeSphere>(-3, 50);
            sphere.Rigidbody = sphere.gameObject.AddComponent<Rigidbody2D>();
            sphere.Collider = sphere.gameObject.AddComponent<CircleCollider2D>();
            sphere.Collider.isTrigger = true;
            sphere.MoveSpeed = 30;
            // The sphere covers 6 units at 30 a second, 0.2 s or 10 frames, so it is still there
            // after 9 and gone after 11; both foes lose the 30 given first, from 100 to 70, while
            // the ally it crosses keeps 100.
            sphere.Initialize(30, 6, new Vector2(3, 50), source);
            game.Frames(9);
            Assert.True(sphere);
            Assert.Equal(new[] { 70, 100, 70 }, new[] { first.Health, ally.Health, second.Health });
            game.Frames(2);
            Assert.False(sphere);

            var laser = Place<RicochetProjectile>(-0.75f, 50);
            laser.Rigidbody = laser.gameObject.AddComponent<Rigidbody2D>();
            laser.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            laser.PoolName = "Laser";
            laser.LifeTime = 1;
            laser.MoveSpeed = 10;
            laser.RicochetAngleMin = 30;
            laser.RicochetAngleMax = 60;
            // After 5 frames the laser has gone 1 unit, past the ally at x 0, and still flies
            // straight; after 10 it has reached the second foe, whose 70 health drops by the 20
            // given to Fire.
            laser.Fire(source, 20, new Vector2(3, 50));
            game.Frames(5);
            Assert.Equal(100, ally.Health);
            Assert.True(laser.Rigidbody.velocity == new Vector2(10, 0));
            game.Frames(5);
            Assert.Equal(50, second.Health);
            var velocity = laser.Rigidbody.velocity;
            // A negated atan2 between 30 and 60 degrees means the ricochet turned the laser that
            // far below the positive x axis.
            Assert.InRange(-Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, 30f, 60f);
            // With a lifetime of 1, 0.2 s of frames plus 0.6 s is still inside it and 0.3 s more
            // is past it; the expired laser goes back to the Laser pool.
            game.Seconds(0.6f);
            Assert.True(laser.gameObject.activeSelf);
            game.Seconds(0.3f);
            Assert.False(laser.gameObject.activeSelf);
            Assert.Same(laser.gameObject, ObjectPool.Instance.Spawn("Laser"));
        }

        [Fact]
        public void GraphicsScaleSortFadeFlashRotateAndTintUnits()
        {
            var game = new TestGame();
            var root = new GameObject("Root").transform;
            // The sprite is 2 wide and 1 tall at (3, 5), and the scaler is its sibling under the
            // same root.
            var sprite = Place<SpriteRenderer>(3, 5);
            sprite.size = new Vector2(2, 1);
            sprite.transform.SetParent(root);
            var bar = Place<AutoScaler>(0, 0).transform;
            bar.SetParent(root);

            var high = Place<SpriteRenderer>(0, 1);
            // The static sorter is expected to keep the order it got at y 1, while the other one
            // follows its position.
            high.gameObject.AddComponent<DynamicSortingOrder>().IsStatic = true;
            var low = Place<SpriteRenderer>(0, -1);
            low.gameObject.AddComponent<DynamicSortingOrder>();

            var fade = Place<FadeAwaySprite>(0, 0);
            fade.Sprite = fade.gameObject.AddComponent<SpriteRenderer>();
            fade.FadeDuration = 0.5f;
            fade.PoolName = "";
            // A copy of the unpooled fader, then given a pool name, so the same fade is checked
            // once when destroyed and once when recycled.
            var fades = new[] { fade, Object.Instantiate(fade) };
            fades[1].PoolName = "Fade";

            var spin = Place<RandomRotation>(0, 0);
            spin.RandomX = spin.RandomZ = true;
            game.Frames(1);

            // Both results match the sibling sprite: scale 2 from its width, and y 5.5 from its
            // top edge, 5 plus half its height of 1.
            Assert.True(bar.localScale == new Vector3(2, 2, 2));
            Assert.True(bar.position == new Vector3(3, 5.5f));
            Assert.True(low.sortingOrder > high.sortingOrder);
            var rotation = spin.transform.rotation;
            // Whole-degree x and z angles from 1 to 359 with y at 0 are tried, so a match shows
            // both axes got a non-zero whole angle and y stayed 0.
            Assert.Contains(Enumerable.Range(0, 360 * 360), i => i / 360 > 0 && i % 360 > 0 && rotation == Quaternion.Euler(i / 360, 0, i % 360));

            // At y 2 the dynamic sprite sorts behind one whose order still belongs to y 1, which
            // shows the static order was not recomputed for y 3.
            low.transform.position = new Vector3(0, 2);
            high.transform.position = new Vector3(0, 3);
            game.Frames(11);
            Assert.True(low.sortingOrder < high.sortingOrder);
            // 12 frames of 0.02 s into a 0.5 s fade is 0.24 s, an alpha near 0.52, which the range
            // allows for.
            Assert.All(fades, f => Assert.InRange(f.Sprite.color.a, 0.4f, 0.7f));
            game.Frames(15);
            // 27 frames, 0.54 s, is past the fade: the unpooled fader is destroyed and the pooled
            // one only deactivated.
            Assert.False(fades[0]);
            Assert.False(fades[1].gameObject.activeSelf);
            // Reused from the pool, it fades again over the whole duration.
            Assert.Same(fades[1].gameObject, ObjectPool.Instance.Spawn("Fade"));
            game.Frames(11);
            Assert.InRange(fades[1].Sprite.color.a, 0.4f, 0.7f);

            var blink = ObjectPool.Instance.Spawn("Blink");
            var flash = blink.GetComponent<FlashRenderer>();
            // Sampling every 5 frames after the first 2 expects two visible spells, then the
            // renderer off and the blink object deactivated.
            game.Frames(2);
            var shown = new List<bool>();
            for (int i = 0; i < 5; i++)
            {
                shown.Add(flash.TargetRenderer.enabled);
                game.Frames(5);
            }
            Assert.Equal(new[] { true, false, true, false, false }, shown);
            Assert.False(blink.activeSelf);

            var unit = game.PlayerNode.UnitList[0];
            var main = unit.UnitGraphics.SpriteMain;
            unit.Damaged(10);
            game.Frames(1);
            Assert.Equal(Parameters.OnDamagedColor, main.color);
            // Negative damage heals, which gives the heal colour.
            unit.Damaged(-5);
            game.Frames(1);
            Assert.Equal(Parameters.OnHealedColor, main.color);
            // A hit of 70 after those leaves the unit low on health; from 0.2 s on, the colour is
            // expected to switch between the low-health colour and white, sorted by green so the
            // comparison does not depend on set order.
            unit.Damaged(70);
            game.Seconds(0.2f);
            var colors = new HashSet<Color>();
            for (int i = 0; i < 20; i++)
            {
                game.Frames(1);
                colors.Add(main.color);
            }
            Assert.Equal(new[] { Parameters.LowHealthColor, Color.white }, colors.OrderBy(c => c.g));
        }

        private static T Place<T>(float x, float y) where T : Component
        {
            var place = new GameObject("Place");
            place.transform.position = new Vector3(x, y);
            // Transform, which each new GameObject already has, is fetched here rather than added
            // a second time.
            return place.GetComponent<T>() ?? place.AddComponent<T>();
        }
    }
}
