/*
 * Assembles a whole scene from code. Build resets the engine, seeds UnityEngine.Random, fixes the
 * screen and mouse and sets the layer collisions; BuildScene then creates the manager, camera,
 * player, map and boss generators, UI, launch pad and cursor, and hands each spawner the prefabs
 * it needs. Every scene root goes through SceneObject, which creates it inactive and records it in
 * SceneObjects; Start activates that list and starts the music. Pool, sound and prefab names are
 * plain strings that must match between this file and the components that look them up.
 */
using System;
using IxriRen.RightClick.Ai;
using IxriRen.RightClick.Animation;
using IxriRen.RightClick.Animations;
using IxriRen.RightClick.Audio;
using IxriRen.RightClick.Core;
using IxriRen.RightClick.Environment;
using IxriRen.RightClick.Graphics;
using IxriRen.RightClick.Localization;
using IxriRen.RightClick.Player;
using IxriRen.RightClick.Powerups;
using IxriRen.RightClick.ProcGen;
using IxriRen.RightClick.Ui;
using IxriRen.RightClick.Units;
using IxriRen.RightClick.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game's scene and prefabs in code, as the engine's scene files would, with blank
    /// placeholders for art and sound. Scene objects are built inactive, wired, then woken together.
    /// Environment areas are at most 1.2 deep, so that a node dying inside one can drop its orbs
    /// beside it: the orb site search has no retry limit.
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// Layer of the revive circle object; Build uses it to let that circle meet the corpse
        /// layer and nothing else.
        /// </summary>
        public const int LayerReviveHud = 12;

        /// <summary>
        /// BuildAudioManager turns each name into one AudioClip in this order, and AudioManager
        /// finds clips by exact name, so a sound name used at runtime plays only if it appears
        /// here.
        /// </summary>
        public static readonly string[] SoundNames =
        {
            "Command", "Revive", "Revive_fail", "Unit_dead", "Unit_permadeath", "Warrior_attack",
            "Warrior_alert", "Giant_alert", "Giant_step", "Spark", "EnergyOrb_collected",
            "Laser_ricochet", "Gameover_win", "Gameover_lose", "StatisticsNumber_tick",
        };

        /// <summary>
        /// Public so callers such as Program.Status can reach the running game; BuildScene assigns
        /// all four, GameManager first.
        /// </summary>
        public GameManager GameManager;
        public MapGenerator MapGenerator;
        public BossGenerator BossGenerator;
        public Tutorial Tutorial;

        /// <summary>
        /// Scene roots in creation order, filled only by SceneObject and walked by Start; UI
        /// children made by UiObject are not listed and sit under their canvas.
        /// </summary>
        private readonly System.Collections.Generic.List<GameObject> SceneObjects = new System.Collections.Generic.List<GameObject>();

        /// <summary>
        /// A fresh scene; nothing wakes until Start is called, so fields can still be changed.
        /// </summary>
        public static GameScene Build(int seed)
        {
            Engine.Reset();
            // Seeding before BuildScene makes UnityEngine.Random give the same sequence for the
            // same seed, from the first draw on.
            UnityEngine.Random.InitState(seed);
            Screen.SetResolution(1280, 720, false);
            Input.SetMousePosition(new Vector3(640, 360));

            // The layer matrix: the revive circle meets corpses only, and corpses leave the
            // environment's triggers, so a revived unit enters them again.
            for (int layer = 0; layer < 32; layer++)
            {
                // The ignore flag is false only when layer equals Parameters.LayerCorpse, so of
                // the 32 layers the revive circle keeps collision with the corpse layer alone.
                Physics2D.IgnoreLayerCollision(LayerReviveHud, layer, layer != Parameters.LayerCorpse);
            }
            Physics2D.IgnoreLayerCollision(Parameters.LayerEnvironment, Parameters.LayerCorpse);

            var scene = new GameScene();
            // BuildScene is an instance method because SceneObject records into this scene's own
            // list.
            scene.BuildScene();
            return scene;
        }

        public void Start()
        {
            // Activation follows creation order, so the GameManager object comes first and the
            // cursor last.
            foreach (GameObject obj in SceneObjects)
            {
                obj.SetActive(true);
            }
            // The music source plays on awake, as the engine starts it with the scene.
            GameManager.AudioManager.BgmSource.Play();
        }

        // -----
        // Scene
        // -----

        private void BuildScene()
        {
            // One object carries GameManager, Statistics, ColorManager, ObjectPool, AudioManager
            // and its two AudioSources.
            var managerObject = SceneObject("GameManager");
            GameManager = managerObject.AddComponent<GameManager>();
            // SetGameover zooms the camera to this size on a win, closer than the starting size of
            // 8 set below.
            GameManager.WinOrthoSize = 5f;
            managerObject.AddComponent<Statistics>();
            managerObject.AddComponent<ColorManager>().IsFixedColorForPlayerMode = true;
            // Kept in a local because its Prefabs can only be filled once the warrior and orb
            // prefabs exist, further down.
            var pool = managerObject.AddComponent<ObjectPool>();
            GameManager.AudioManager = BuildAudioManager(managerObject);

            var cameraObject = SceneObject("Main Camera");
            cameraObject.transform.position = new Vector3(0, 0, -10);
            GameManager.MainCamera = cameraObject.AddComponent<Camera>();
            GameManager.MainCamera.orthographicSize = 8f;
            var playerCamera = cameraObject.AddComponent<PlayerCamera>();
            playerCamera.SpeedFactorPosition = 3f;
            playerCamera.SpeedFactorZoom = 1f;
            playerCamera.PortionOfUnitsToScreen = 0.3f;
            playerCamera.MinOrthoGraphicSize = 6f;
            playerCamera.MaxOrthoGraphicSize = 14f;

            // Warrior and giant differ only in name, type, health (100 and 400) and collider
            // radius (0.4 and 0.8); every other stat comes from BuildWarriorPrefab.
            var warrior = BuildWarriorPrefab("Warrior", UnitType.Warrior, 100, 1f);
            var giant = BuildWarriorPrefab("Giant", UnitType.Giant, 400, 2f);
            var orb = BuildEnergyOrbPrefab();
            // ObjectPool matches prefabs by GameObject name, so these six names, Warrior,
            // EnergyOrb, Spark, AggroMark, Permadeath and Blink, are the names Spawn accepts; the
            // giant and node prefabs are not listed and so are not pooled.
            pool.Prefabs = new[]
            {
                warrior.gameObject, orb.gameObject,
                EffectPrefab("Spark"), EffectPrefab("AggroMark"), EffectPrefab("Permadeath"), BlinkPrefab(),
            };

            var playerObject = SceneObject("Player");
            GameManager.Player = playerObject.AddComponent<PlayerController>();
            // The player draws from a single node prefab at weight 1: not neutral, 40 revive
            // energy, 3 units.
            GameManager.Player.NodeWeightTuples = new[] { Weight(NodePrefab("PlayerNode", false, 40, 3), 1f) };

            var mapObject = SceneObject("MapGenerator");
            MapGenerator = GameManager.MapGenerator = mapObject.AddComponent<MapGenerator>();
            // MapMin and MapMax make a 60 by 60 square centred on the origin, which the launch pad
            // at x 20 lies inside.
            MapGenerator.MapMin = new Vector2(-30, -30);
            MapGenerator.MapMax = new Vector2(30, 30);
            MapGenerator.TotalNodes = 4;
            // The enemy node carries weight 2 and the neutral node weight 1; only the neutral node
            // has zero revive energy, 2 units and IsToWander set.
            MapGenerator.NodeWeightTuples = new[]
            {
                Weight(NodePrefab("EnemyNode", false, 40, 3), 2f),
                Weight(NodePrefab("NeutralNode", true, 0, 2), 1f),
            };
            MapGenerator.EnergyOrbPrefabs = new[] { orb };
            MapGenerator.EnergyOrbPoolNames = new[] { "EnergyOrb" };
            MapGenerator.NumBuilding = 6;
            MapGenerator.NumProp = 4;
            MapGenerator.NumPool = 2;
            MapGenerator.NumHighGrass = 2;
            MapGenerator.NumMist = 2;
            // Buildings are solid boxes on the obstacle layer and props are solid on layer 0;
            // pools and high grass are triggers on the environment layer, and mist is a 4 by 4
            // trigger on layer 0.
            MapGenerator.BuildingPrefabs = new[] { EnvironmentPrefab("Building", Parameters.LayerObstacle, new Vector2(1, 1), false) };
            MapGenerator.PropPrefabs = new[] { EnvironmentPrefab("Prop", 0, new Vector2(0.5f, 0.5f), false) };
            MapGenerator.PoolPrefabs = new[] { EnvironmentPrefab("Pool", Parameters.LayerEnvironment, new Vector2(3, 1), true) };
            MapGenerator.HighGrassPrefabs = new[] { EnvironmentPrefab("HighGrass", Parameters.LayerEnvironment, new Vector2(3, 1), true) };
            MapGenerator.MistPrefabs = new[] { EnvironmentPrefab("Mist", 0, new Vector2(4, 4), true) };

            BossGenerator = mapObject.AddComponent<BossGenerator>();
            // For scale, GameManager.Score counts StrengthPoint 2 for each living unit built here,
            // so it reaches 10 at five living warriors.
            BossGenerator.InitialScoreGoal = 10;
            BossGenerator.ScoreGoalInterval = 10;
            BossGenerator.MultiplierIncrement = 0.5f;
            BossGenerator.NodePrefab = NodePrefab("BossNode", false, 60, 0);
            // The giant prefab reaches the game only through this array, since the pool does not
            // list it.
            BossGenerator.BossPrefabs = new Unit[] { giant };
            BossGenerator.Adjectives = new[] { "Rusty", "Mighty", "Silent" };
            BossGenerator.FirstNames = new[] { "Bolt", "Gear", "Piston" };

            var canvas = SceneObject("Canvas", true);
            // BuildUi also fills GameManager.Timer and this scene's Tutorial, so it has to run
            // after GameManager exists.
            GameManager.UiManager = BuildUi(canvas);

            var launchPadObject = SceneObject("LaunchPad");
            launchPadObject.layer = Parameters.LayerEnvironment;
            launchPadObject.transform.position = new Vector3(20, 0);
            launchPadObject.AddComponent<BoxCollider2D>().isTrigger = true;
            // A 4 by 1.2 trigger, 1.2 deep, within the depth limit the class comment sets for
            // environment areas.
            launchPadObject.GetComponent<BoxCollider2D>().size = new Vector2(4, 1.2f);
            launchPadObject.AddComponent<SpriteRenderer>().size = new Vector2(4, 1.2f);
            GameManager.LaunchPad = launchPadObject.AddComponent<LaunchPad>();
            // LaunchPad adds deltaTime / HackDuration on each frame that the player's units hold
            // the pad alone, so a value of 5 means about five seconds of holding, e.g. 300 frames
            // of 1/60 s, to win.
            GameManager.LaunchPad.HackDuration = 5f;
            GameManager.LaunchPad.ProgressBar = BuildBar(canvas, "ProgressBar", 0f);
            Label(GameManager.LaunchPad.ProgressBar.gameObject, "ProgressBarDescription");

            var cursor = SceneObject("Cursor").AddComponent<CursorManager>();
            cursor.CursorHotSpot = new Vector2(4, 4);
            cursor.TextureCursorIdle = new Texture2D(32, 32);
            cursor.TextureCursorPressed = new Texture2D(32, 32);
        }

        /// <summary>
        /// Music and one-shot effects get two separate AudioSources on the manager object; the
        /// first one added becomes BgmSource.
        /// </summary>
        private AudioManager BuildAudioManager(GameObject managerObject)
        {
            var audioManager = managerObject.AddComponent<AudioManager>();
            audioManager.BgmSource = managerObject.AddComponent<AudioSource>();
            // The music clip is named Music, which is not in SoundNames, so it is never among
            // Clips and plays only through BgmSource.
            audioManager.BgmSource.clip = new AudioClip("Music");
            audioManager.BgmSource.loop = true;
            audioManager.SfxSource = managerObject.AddComponent<AudioSource>();
            // ConvertAll keeps order, so Clips[i] is named SoundNames[i].
            audioManager.Clips = Array.ConvertAll(SoundNames, name => new AudioClip(name));
            audioManager.LowPriorityInterval = 0.1f;
            return audioManager;
        }

        /// <summary>
        /// Builds the HUD under the canvas through UiObject and Label, and the revive circle as a
        /// separate scene object; parts that must stay hidden until needed are deactivated here,
        /// before Start.
        /// </summary>
        private UiManager BuildUi(GameObject canvas)
        {
            var ui = canvas.AddComponent<UiManager>();
            ui.CanvasTransform = canvas.transform;
            ui.EnergyBar = BuildBar(canvas, "EnergyBar", 0f);
            Label(ui.EnergyBar.gameObject, "EnergyBarLabel");

            var timer = UiObject(canvas, "Timer").AddComponent<Timer>();
            timer.TextTimer = timer.gameObject.AddComponent<Text>();
            // SetGameover calls Timer.StopTimer, so this assignment has to exist before the game
            // can end.
            GameManager.Timer = timer;

            Tutorial = UiObject(canvas, "Tutorial").AddComponent<Tutorial>();
            Tutorial.LeftClickTip = Label(canvas, "LeftClickTip");
            Tutorial.RightClickTip = Label(canvas, "RightClickTip");
            Tutorial.LeftClickTip.SetActive(false);
            Tutorial.RightClickTip.SetActive(false);

            // The revive circle is a scene root rather than a canvas child, so it sits in the
            // world with its own trigger collider and Rigidbody2D on layer 12, the layer Build
            // lets meet corpses only.
            var reviveHudObject = SceneObject("ReviveHud");
            reviveHudObject.layer = LayerReviveHud;
            ui.ReviveHud = reviveHudObject.AddComponent<ReviveHud>();
            ui.ReviveHud.Tutorial = Tutorial;
            ui.ReviveHud.Collider = reviveHudObject.AddComponent<CircleCollider2D>();
            ui.ReviveHud.Collider.isTrigger = true;
            ui.ReviveHud.Rigidbody = reviveHudObject.AddComponent<Rigidbody2D>();

            ui.UiEndGameStatistic = UiObject(canvas, "EndGameStatistic");
            ui.TextEndTitle = UiObject(ui.UiEndGameStatistic, "Title").AddComponent<Text>();
            ui.TextEndTime = UiObject(ui.UiEndGameStatistic, "Time").AddComponent<Text>();
            // One Text per entry of Unit.UnitCounts, named Count0, Count1 and so on, which
            // Program.Status joins with spaces in the same order.
            ui.TextUnitCounts = new Text[Unit.UnitCounts.Length];
            for (int i = 0; i < ui.TextUnitCounts.Length; i++)
            {
                ui.TextUnitCounts[i] = UiObject(ui.UiEndGameStatistic, "Count" + i).AddComponent<Text>();
            }
            // Hidden at start; Program.Status prints the end texts only once this object is active
            // again.
            ui.UiEndGameStatistic.SetActive(false);
            ui.EndGameStatisticDelay = 1f;
            ui.StatisticsLerpDuration = 1f;

            ui.TextBossName = UiObject(canvas, "BossName").AddComponent<Text>();
            ui.BossHealthBar = UiObject(canvas, "BossHealthBar").AddComponent<HealthBar>();
            ui.BossHealthBar.ImageValueBar = ui.BossHealthBar.gameObject.AddComponent<Image>();
            ui.BossHealthBar.MediumValueThreshold = 0.3f;
            ui.BossHealthBar.HighValueThreshold = 0.6f;
            ui.BossHealthBar.LowValueColor = Color.red;
            ui.BossHealthBar.MediumValueColor = Color.yellow;
            ui.BossHealthBar.HighValueColor = Color.green;
            ui.BossIndicator = UiObject(canvas, "BossIndicator").AddComponent<DistanceIndicator>();
            ui.BossIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            ui.BossIndicator.ObjectArrow = UiObject(ui.BossIndicator.gameObject, "Arrow");
            ui.BossIndicator.TextDistance = UiObject(ui.BossIndicator.gameObject, "Distance").AddComponent<Text>();
            // The boss name, bar and indicator all start hidden; Status still reads
            // TextBossName.text whenever a living giant exists.
            ui.TextBossName.gameObject.SetActive(false);
            ui.BossHealthBar.gameObject.SetActive(false);
            ui.BossIndicator.gameObject.SetActive(false);
            return ui;
        }

        /// <summary>
        /// Every bar starts at the given fill and shares LerpSpeed 1; EnergyBar and ProgressBar
        /// both pass 0.
        /// </summary>
        private Bar BuildBar(GameObject canvas, string name, float fillAmount)
        {
            var bar = UiObject(canvas, name).AddComponent<Bar>();
            bar.ImageBar = bar.gameObject.AddComponent<Image>();
            bar.ImageBar.fillAmount = fillAmount;
            bar.LerpSpeed = 1f;
            return bar;
        }

        // -------
        // Prefabs
        // -------

        /// <summary>
        /// The size scales the collider, not the object: attack ranges are measured on the
        /// collider's own radius.
        /// </summary>
        private static Warrior BuildWarriorPrefab(string name, UnitType type, int maxHealth, float size)
        {
            var root = Prefab(name, Parameters.LayerUnit);
            var unit = root.AddComponent<Warrior>();
            unit.UnitName = name;
            unit.Type = type;
            // StrengthPoint 2 is what each living unit adds to GameManager.Score.
            unit.StrengthPoint = 2;
            unit.MaxHealth = maxHealth;
            unit.MoveSpeed = 3f;
            unit.AttackDamage = 25;
            unit.AttackRange = 0.5f;
            unit.AttackCooldown = 1f;
            unit.AttackDuration = 0.4f;
            unit.ReviveDuration = 0.5f;
            unit.PermadeathSfxName = "Permadeath";
            unit.PartPrefabs = new GameObject[0];
            unit.ImpactPointRandomRadius = 0.2f;
            unit.SparkRandomAngle = 30f;
            unit.SparkPoolName = "Spark";
            unit.ImpactPoint = Child(root, "ImpactPoint").transform;
            // At x 0.4 the impact point sits on the warrior's collider edge, radius 0.4, and
            // inside the giant's, radius 0.8.
            unit.ImpactPoint.localPosition = new Vector3(0.4f, 0);

            unit.Rigidbody = root.AddComponent<Rigidbody2D>();
            unit.Collider = root.AddComponent<CircleCollider2D>();
            // Size 1 gives radius 0.4 and size 2 gives 0.8; the object's scale stays at its
            // default.
            unit.Collider.radius = 0.4f * size;

            var spriteObject = Child(root, "Sprite");
            unit.Animator = root.AddComponent<UnitAnimator>();
            unit.Animator.Unit = unit;
            unit.Animator.Animator = spriteObject.AddComponent<Animator>();

            unit.UnitGraphics = root.AddComponent<UnitGraphics>();
            unit.UnitGraphics.Unit = unit;
            unit.UnitGraphics.SpriteMain = spriteObject.AddComponent<SpriteRenderer>();
            unit.UnitGraphics.SpriteSecondary = Child(root, "Secondary").AddComponent<SpriteRenderer>();
            unit.UnitGraphics.SpriteAllyCircle = Child(root, "AllyCircle").AddComponent<SpriteRenderer>();
            var outlineObject = Child(root, "Outline");
            unit.UnitGraphics.SpriteOutlineCorpse = outlineObject.AddComponent<SpriteOutline>();
            unit.UnitGraphics.SpriteOutlineCorpse.Outline = outlineObject.AddComponent<SpriteRenderer>();
            unit.UnitGraphics.SpriteOutlineCorpse.enabled = false;
            unit.UnitGraphics.SpriteOutlineCorpse.Outline.enabled = false;
            unit.UnitGraphics.SparkPoolName = "Spark";
            unit.UnitGraphics.LowHealthSparkPoints = new[] { Child(root, "SparkPoint").transform };

            unit.Ai = root.AddComponent<UnitAi>();
            unit.Ai.Unit = unit;
            return unit;
        }

        /// <summary>
        /// Every node names Warrior as its UnitName, matching the warrior prefab's pooled name;
        /// only neutral nodes get IsToWander.
        /// </summary>
        private static Node NodePrefab(string name, bool isNeutral, int energy, int numUnits)
        {
            var root = Prefab(name, 0);
            var node = root.AddComponent<Node>();
            node.IsNeutral = isNeutral;
            node.ReviveEnergy = energy;
            node.UnitName = "Warrior";
            node.NumUnits = numUnits;
            node.SpawnRadius = 1f;
            // A solid circle of radius 0.5, not a trigger.
            root.AddComponent<CircleCollider2D>().radius = 0.5f;
            var ai = root.AddComponent<NodeControllerAi>();
            ai.Rigidbody = root.AddComponent<Rigidbody2D>();
            ai.IsToWander = isNeutral;
            ai.MoveSpeed = 2f;
            ai.AggroRange = 8f;
            ai.AggroMarkPoolName = "AggroMark";
            ai.AggroMarkHeight = 1.5f;
            return node;
        }

        /// <summary>
        /// PoolName and BlinkPoolName match the EnergyOrb and Blink prefabs in the pool's list.
        /// </summary>
        private static EnergyOrb BuildEnergyOrbPrefab()
        {
            var root = Prefab("EnergyOrb", 0);
            var collider = root.AddComponent<CircleCollider2D>();
            collider.radius = 0.3f;
            collider.isTrigger = true;
            root.AddComponent<SpriteRenderer>();
            var orb = root.AddComponent<EnergyOrb>();
            orb.PoolName = "EnergyOrb";
            orb.Energy = 10;
            orb.BlinkPoolName = "Blink";
            orb.Animator = root.AddComponent<Animator>();
            orb.Animator.StateLength = 0.3f;
            return orb;
        }

        /// <summary>
        /// Collider and sprite take the same size, and the name picks the extra component: Pool for
        /// pools, Obscurity for high grass, and a static DynamicSortingOrder based on the collider
        /// for every other name, here buildings, props and mist.
        /// </summary>
        private static GameObject EnvironmentPrefab(string name, int layer, Vector2 size, bool isTrigger)
        {
            var root = Prefab(name, layer);
            var collider = root.AddComponent<BoxCollider2D>();
            collider.size = size;
            collider.isTrigger = isTrigger;
            var sprite = root.AddComponent<SpriteRenderer>();
            sprite.size = size;
            if (name == "Pool")
            {
                root.AddComponent<Pool>();
            }
            else if (name == "HighGrass")
            {
                root.AddComponent<Obscurity>().Sprites = new[] { sprite };
            }
            else
            {
                var sorting = root.AddComponent<DynamicSortingOrder>();
                sorting.IsStatic = true;
                sorting.Collider = collider;
            }
            return root;
        }

        private static GameObject EffectPrefab(string name)
        {
            var root = Prefab(name, 0);
            root.AddComponent<SpriteRenderer>();
            root.AddComponent<Animator>().StateLength = 0.2f;
            // PooledObjectName equals the prefab name, which is also the name ObjectPool.Spawn
            // looks it up by.
            root.AddComponent<DestroyOnAnimationEnd>().PooledObjectName = name;
            return root;
        }

        private static GameObject BlinkPrefab()
        {
            var root = Prefab("Blink", 0);
            var flash = root.AddComponent<FlashRenderer>();
            flash.TargetRenderer = root.AddComponent<SpriteRenderer>();
            flash.FlashCount = 2;
            flash.EnableDuration = 0.1f;
            flash.DisableDuration = 0.1f;
            flash.PoolObjectName = "Blink";
            return root;
        }

        // -------
        // Helpers
        // -------

        private static NodeWeightTuple Weight(Node node, float weight)
        {
            return new NodeWeightTuple { First = node, Second = weight };
        }

        private static GameObject Prefab(string name, int layer)
        {
            var root = new GameObject(name);
            Engine.MarkPrefab(root);
            root.layer = layer;
            return root;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // With worldPositionStays false the child's local position stays zero, so it starts at
            // its parent's origin.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private GameObject SceneObject(string name, bool isUi = false)
        {
            // UI roots need a RectTransform from creation, so isUi passes it to the constructor.
            var obj = isUi ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Deactivated before any caller adds components, so everything BuildScene attaches
            // stays asleep until Start.
            obj.SetActive(false);
            SceneObjects.Add(obj);
            return obj;
        }

        private static GameObject UiObject(GameObject parent, string name)
        {
            var obj = new GameObject(name, typeof(RectTransform));
            obj.transform.SetParent(parent.transform, false);
            return obj;
        }

        private static GameObject Label(GameObject parent, string textIdentifier)
        {
            // The text identifier serves as both the object's name and the TextLoader key.
            var obj = UiObject(parent, textIdentifier);
            var loader = obj.AddComponent<TextLoader>();
            loader.UiText = obj.AddComponent<Text>();
            loader.TextIdentifier = textIdentifier;
            return obj;
        }
    }
}
