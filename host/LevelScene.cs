// The level scene as the Unity project held it, built in code: the level's real classes with the field values that
// their Awake/Start/Update read, the track as CurvySpline lanes, and the physics engine's part (trigger callbacks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using FluffyUnderware.Curvy;
using UnityEngine;
using Condition = PowerUpItemCreator.ConditionType;
using CreateTargetType = PowerUpItemCreator.CreateTargetType;
using ModifyDataType = Gravity.IxvoVia.ModifyDataType;

namespace IxvoVia.Host
{
    public static class LevelScene
    {
        // The scene that EndlessModelViewModel loads (EndlessLevelName); a story level loads LevelData.SceneName,
        // which the level table names; every name below is built by Build().
        public const string EndlessSceneName = "ForestScene";
        public static readonly string[] SceneNames = { EndlessSceneName, "Level_1_1", "Level_1_2", "Level_1_3", "Level_2_1", "Level_2_2", "Level_2_3" };

        // The track: three lanes this far apart, chunks this long, control points this far apart.
        public const float LaneWidth = 3f;
        public const float ChunkLength = 60f;
        public const float PointSpacing = 20f;
        public const int StoryChunkCount = 4;
        public const string GroundLayer = "Ground";
        // How far the endless run goes before its boss chunk.
        public const float BossDistance = 600f;
        // How far the endless run goes between treasure chunks (one before the boss).
        public const float TreasureDistance = 300f;
        // The player's rush at a dizzy boss (PlayerController.moveConfig.boostMoveSpeed).
        const float BoostMoveSpeed = 20f;

        public static void Build()
        {
            BuildLevel();
        }

        // ---- scene-building helpers (the pattern of Scenes.cs) ----

        static GameObject Make(string name, Transform parent = null)
        {
            return Scenes.Make(name, parent);
        }

        static GameObject Make(string name, Transform parent, Vector3 localPosition)
        {
            var go = Make(name, parent);
            go.transform.localPosition = localPosition;
            return go;
        }

        // Roots come alive in this order: what an Awake finds with FindObjectOfType is already active.
        static void Activate(params GameObject[] roots)
        {
            Scenes.Activate(roots);
        }

        // A component as Unity deserializes it: its serialized class fields, lists and arrays are never null.
        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }


        // ---- the track ----

        // A CurvySpline with its control points as children, straight ahead (+z) for the given length.
        static CurvySpline Spline(string name, Transform parent, float x, float length)
        {
            var go = Make(name, parent, new Vector3(x, 0f, 0f));
            var spline = go.AddComponent<CurvySpline>();
            int count = Math.Max(2, (int)Math.Ceiling(length / PointSpacing) + 1);
            for (int i = 0; i < count; i++)
            {
                var cp = Make("CP" + i.ToString("000"), go.transform, new Vector3(0f, 0f, length * i / (count - 1)));
                cp.AddComponent<CurvySplineSegment>();
            }
            return spline;
        }

        // The three lanes of a chunk (left, center, right), each a spline with its Lane naming its neighbours.
        static Lane[] LaneSplines(Transform chunk, string prefix, float length)
        {
            var left = Spline(prefix + "_LaneLeft", chunk, -LaneWidth, length);
            var center = Spline(prefix + "_LaneCenter", chunk, 0f, length);
            var right = Spline(prefix + "_LaneRight", chunk, LaneWidth, length);
            var leftLane = left.gameObject.AddComponent<Lane>();
            var centerLane = center.gameObject.AddComponent<Lane>();
            var rightLane = right.gameObject.AddComponent<Lane>();
            leftLane.rightSpline = center;
            centerLane.leftSpline = left;
            centerLane.rightSpline = right;
            rightLane.leftSpline = center;
            return new[] { leftLane, centerLane, rightLane };
        }


        static bool IsEndless
        {
            get { return GameDataManager.GetInstance().statisticData.levelModel != Gravity.IxvoVia.GameLevelModeType.StoryMode; }
        }

        // Prefabs live under this root, which never comes alive: Instantiate copies them, active, at the scene root.
        static Transform prefabs;

        static GameObject Prefab(string name)
        {
            return Make(name, prefabs);
        }

        static void BuildLevel()
        {
            enemyBullet = null;
            var prefabRoot = Make("Prefabs");
            prefabs = prefabRoot.transform;

            var managers = BuildManagers();
            var gameData = BuildGameData();
            var gui = BuildGui();
            var cameraRig = BuildCamera();
            var audio = BuildAudio();
            GameObject spawnerTriggers;
            var spawners = BuildSpawners(out spawnerTriggers);
            var input = BuildInput();
            var track = BuildTrack(out Chunk introChunk);
            var player = BuildPlayer(introChunk);
            spawnerTriggers.transform.SetParent(player.transform, false);
            spawnerTriggers.SetActive(true);
            // The effects that ItemEffectManager starts sit at the manager (the magnet's sphere around the player).
            itemEffectManager.transform.SetParent(player.transform, false);
            var tutorial = BuildTutorial();
            var contacts = Make("TriggerContacts");
            contacts.AddComponent<TriggerContacts>();
            Activate(managers, gameData, gui, cameraRig, audio, spawners, input, track, player, tutorial, contacts);
        }

        // LevelManager, LevelStateMachine, GameManager, TimeController, the element pool and the fx pool.
        static GameObject BuildManagers()
        {
            var root = Make("GameManagers");
            var level = Add<LevelManager>(Make("LevelManager", root.transform));
            level.levelType = IsEndless ? LevelType.EndlessLevel : LevelType.MissionLevel;
            Add<LevelStateMachine>(Make("LevelStateMachine", root.transform));
            Add<GameManager>(Make("GameManager", root.transform));
            Add<TimeController>(Make("TimeController", root.transform));
            Add<AmbientManager>(Make("AmbientManager", root.transform));

            var elements = Make("GameElementController", root.transform);
            Add<ObjectPool>(elements);
            var controller = Add<GameElementController>(elements);
            controller.dogFood = Prefab("DogFood");
            Add<DogFood>(controller.dogFood);
            Kinematic(controller.dogFood);
            Trigger(controller.dogFood, 0.5f);
            controller.dogFood.tag = "Collectable";

            var fx = Make("ParticlePool", root.transform);
            particlePool = Add<ParticlePool>(fx);
            particlePool.fxPool = Add<ObjectPool>(fx);

            // Collected pickups fly to their HUD target along one of the x-axis curves, seen by the trail camera.
            var splineMove = Add<GameElementSplineMove>(Make("GameElementSplineMove", root.transform));
            splineMove.lerpTime = 0.5f;
            splineMove.xAxisCurve = new[] { AnimationCurve.Linear(0f, 0f, 1f, 1f), AnimationCurve.EaseInOut(0f, 0f, 1f, 1f) };
            splineMove.trailCamera = Make("TrailCamera", splineMove.transform).AddComponent<Camera>();
            splineMove.fxParent = Make("FxParent", splineMove.transform).transform;
            splineMove.itemParentNode = Make("ItemParentNode", splineMove.transform).transform;
            splineMove.goldModel = Prefab("GoldModel");
            splineMove.perfectCoinWreck = Prefab("PerfectCoinWreck");
            splineMove.bigCoinWreck = Prefab("BigCoinWreck");
            // The in-level tutorial's item hint (TutorialManager.SetEndlessTutorial): hidden until a hint shows, with its text.
            splineMove.tutorialHint = Make("TutorialItemHint", splineMove.transform);
            splineMove.tutorialHint.SetActive(false);
            splineMove.tutorialDesc = Make("Desc", splineMove.tutorialHint.transform).AddComponent<UnityEngine.UI.Text>();
            // Its close button: the hint holds the run (time scale 0) until the button's click hides it.
            var close = Make("CloseButton", splineMove.tutorialHint.transform);
            close.AddComponent<UnityEngine.UI.Image>();
            close.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(splineMove.DisableTutorialItemHint);
            // The trail that flies from a killed enemy to the energy bar.
            splineMove.trailFxPrefab = Prefab("EnergyTrailFx");
            Make("Trail", splineMove.trailFxPrefab.transform).AddComponent<TrailRenderer>();
            Add<ScoreAddController>(Make("ScoreAddController", root.transform));
            return root;
        }

        static ParticlePool particlePool;

        // An fx prefab (a blank particle system: the art is missing) that the level's scripts create through
        // ParticlePool.CreateFx, listed in the fx pool as the scene's pool listed it; it grows as CreateFxDynamic lets it.
        static GameObject Fx(string name)
        {
            var prefab = Prefab(name);
            prefab.AddComponent<ParticleSystem>();
            particlePool.fxPool.RegisterPrefab(prefab, 2, true);
            return prefab;
        }

        static GameObject BuildGameData()
        {
            var root = Make("GameData");
            Add<GameData>(root);
            return root;
        }

        // The in-level GUI: the targets that pickups fly to, and the level's view models (binding sources).
        static GameObject BuildGui()
        {
            var root = Make("GameGUI");
            var gui = Add<GameGUIInstance>(root);
            // The canvas that the GUI's panels stand on; the confirm dialog (DialogController) is put on it.
            Make("Canvas", root.transform).AddComponent<Canvas>();
            DialogPrefab();
            gui.uiCamera = Make("UICamera", root.transform).AddComponent<Camera>();
            gui.scoreTarget = Make("ScoreTarget", root.transform).transform;
            gui.goldTarget = Make("GoldTarget", root.transform).transform;
            gui.hpTarget = Make("HpTarget", root.transform).transform;
            gui.energyTarget = Make("EnergyTarget", root.transform).transform;
            gui.treasureTarget = Make("TreasureTarget", root.transform).transform;
            gui.taskTarget = Make("TaskTarget", root.transform).transform;
            gui.counterZone = Make("CounterZone", root.transform).transform;
            gui.effectRoot = Make("EffectRoot", root.transform).transform;
            gui.skillButton = Make("SkillButton", root.transform);
            Make("Progress", gui.skillButton.transform).AddComponent<UnityEngine.UI.Image>();
            Make("SkillIcon", gui.skillButton.transform).AddComponent<UnityEngine.UI.Image>();
            Make("UI_Change_huo", gui.skillButton.transform).AddComponent<ParticleSystem>();
            Make("UI_Trail_Skill", gui.skillButton.transform).AddComponent<ParticleSystem>();
            gui.skillButton.AddComponent<UnityEngine.UI.Image>();
            Add<PlayerSkill>(gui.skillButton);
            gui.pauseButton = Make("PauseButton", root.transform);

            var models = Make("ViewModels", root.transform).transform;
            Add<AdvertisementViewModel>(Make("AdvertisementViewModel", models));
            var payment = Add<QuickPaymentViewModel>(Make("QuickPaymentViewModel", models));
            var resume = Add<GameResumeViewModel>(Make("GameResumeViewModel", models));
            var props = Add<GamePropManager>(Make("GamePropManager", models));
            props.quickPaymentViewModel = payment;
            props.gameResumeViewModel = resume;
            // The revive offer after death counts down 5 seconds; a revive starts the invincible state for 3.
            props.counterDuration = 5f;
            props.reviveItem.effectName = "InvinciblePlayerStateEffect";
            props.reviveItem.duration = 3f;
            props.timeScale = SlowMotion(Make("ReviveTimeScale", props.transform));
            var task = Add<TaskViewModel>(Make("TaskViewModel", models));
            task.isEndlessLevel = IsEndless;
            // Every KPI is counted for the level's end (TaskViewModel.taskModelDictionary → GameDataManager.taskModelDataDic).
            task.enableDebug = true;
            Add<InputGuiderHint>(Make("InputGuiderHint", models));
            Add<FeverTimeViewModel>(Make("FeverTimeViewModel", models));
            Add<InGamePowerUpShop>(Make("InGamePowerUpShop", models));
            // The package that the run drops and the shop's dialog pop the clear-level bundles (PopManager), in their boxes.
            var boxes = Make("MessageBoxManager", root.transform);
            boxes.AddComponent<MessageBoxManager>();
            Scenes.PopManager(Make("PopManager", root.transform), boxes.transform, true, "ClearLevelViewModel", "ClearLevelBundleViewModel");
            itemEffectManager = Add<ItemEffectManager>(Make("ItemEffectManager", models));
            ItemEffects(itemEffectManager);
            PowerUps(Add<PowerUpItemCreator>(Make("PowerUpItemCreator", models)));
            return root;
        }

        // What PowerUpItemCreator makes, each chosen when the data source holds its parameter (an unlocked mecha rune adds
        // it), paired by name: an item every that many seconds; a weapon skill, taken by a tap once its condition has come
        // that many times; the character's skill, taken as soon as it has.
        static void PowerUps(PowerUpItemCreator creator)
        {
            creator.configs = new[]
            {
                Timed(ModifyDataType.CreateShieldTime, CreateTargetType.ShiledItem),
                Timed(ModifyDataType.CreateAttackTime, CreateTargetType.AttackPointItem),
                Timed(ModifyDataType.CreateBulletTime, CreateTargetType.AddBulletItem),
                Timed(ModifyDataType.CreateScoreConvertTime, CreateTargetType.ScoreConvertItem),
                Timed(ModifyDataType.CreateDangerConvertTime, CreateTargetType.DangerConvertItem),
            };
            creator.weaponSkillConfigs = new[]
            {
                Counted(ModifyDataType.PerfectFireAttackCount, CreateTargetType.FireAttackItem, Condition.PerfectCombo),
                Counted(ModifyDataType.PerfectDangerConvertCount, CreateTargetType.DangerConvertItem, Condition.PerfectCombo),
                Counted(ModifyDataType.KillEnemyInvincibleCount, CreateTargetType.InvincibleItem, Condition.KillEnemy),
                Counted(ModifyDataType.PerfectAddBulletCount, CreateTargetType.AddBulletItem, Condition.PerfectCombo),
                Counted(ModifyDataType.PerfectPerfectEffectCount, CreateTargetType.PerfectAttackItem, Condition.PerfectCombo),
                Counted(ModifyDataType.ObstacleAttackEffectCount, CreateTargetType.AttackPointItem, Condition.DamageObstacleCombo),
                Counted(ModifyDataType.ObstacleWaveAttackCount, CreateTargetType.ShockWaveItem, Condition.DamageObstacleCombo),
                Counted(ModifyDataType.PerfectInvincibleCount, CreateTargetType.InvincibleItem, Condition.PerfectCombo),
            };
            creator.characterSkillConfigs = new[]
            {
                Counted(ModifyDataType.PerfectCollectMagnetCount, CreateTargetType.MagnetItem, Condition.PerfectCollection),
            };
        }

        // A made item's effect lasts 5 seconds; its icon is named after its parameter.
        static PowerUpItemCreator.ConfigData Timed(ModifyDataType dataType, CreateTargetType item)
        {
            return new PowerUpItemCreator.ConfigData { dataType = dataType, creatorType = item, duration = 5f, iconName = dataType + "Icon" };
        }

        static PowerUpItemCreator.WeaponConfigData Counted(ModifyDataType dataType, CreateTargetType item, Condition condition)
        {
            return new PowerUpItemCreator.WeaponConfigData { dataType = dataType, creatorType = item, conditionType = condition, duration = 5f, iconName = dataType + "Icon" };
        }

        // The confirm dialog that LocalMode.ShowDialog loads from Resources: the Title and the Desc, each with its Text
        // below it, and the OK and Cancel buttons, as DialogController looks them up.
        static void DialogPrefab()
        {
            var dialog = Resources.Load<GameObject>(LocalMode.DialogPrefabName);
            if (dialog.transform.Find("Title") != null)
            {
                return;
            }
            Make("Text", Make("Title", dialog.transform).transform).AddComponent<UnityEngine.UI.Text>();
            Make("Text", Make("Desc", dialog.transform).transform).AddComponent<UnityEngine.UI.Text>();
            Make("OK", dialog.transform).AddComponent<UnityEngine.UI.Button>();
            Make("Cancel", dialog.transform).AddComponent<UnityEngine.UI.Button>();
        }

        static ItemEffectManager itemEffectManager;

        // The effect prefabs that ItemEffectManager instantiates by name (EffectType), each its effect class; the
        // state effects are PlayerStateEffects of their StateEffectType; the magnet that pulls pickups is a trigger
        // sphere, and one more magnet stays on the manager for the pickups that fly to the player.
        static void ItemEffects(ItemEffectManager manager)
        {
            var list = new List<GameObject>();
            list.Add(EffectPrefab<MagnetEffect>("MagnetEffect"));
            list.Add(EffectPrefab<DangerConvertEffect>("DangerConvertEffect"));
            list.Add(EffectPrefab<CoinUpgradeEffect>("CoinUpgradeEffect"));
            list.Add(EffectPrefab<ShieldEffect>("ShieldEffect"));
            list.Add(EffectPrefab<DoubleScoreEffect>("DoubleScoreEffect"));
            list.Add(EffectPrefab<DoubleCoinEffect>("DoubleCoinEffect"));
            list.Add(EffectPrefab<DecreaseMinionDifficultyEffect>("DecreaseMinionDifficultyEffect"));
            list.Add(EffectPrefab<FuryAttackEffect>("FuryAttackEffect"));
            list.Add(EffectPrefab<ScoreModifyEffect>("ScoreScaleModifyEffect"));
            list.Add(EffectPrefab<ScoreModifyEffect>("CoinScaleModifyEffect"));
            var states = new[]
            {
                new KeyValuePair<string, StateEffectType>("BoostPlayerStateEffect", StateEffectType.Boost),
                new KeyValuePair<string, StateEffectType>("DeadBoostPlayerStateEffect", StateEffectType.DeadBoost),
                new KeyValuePair<string, StateEffectType>("PerfectPlayerStateEffect", StateEffectType.Perfect),
                new KeyValuePair<string, StateEffectType>("InvinciblePlayerStateEffect", StateEffectType.Invincible),
                new KeyValuePair<string, StateEffectType>("GaintPlayerStateEffect", StateEffectType.Gaint),
                new KeyValuePair<string, StateEffectType>("DrivingPlayerStateEffect", StateEffectType.Driving),
                new KeyValuePair<string, StateEffectType>("FlyingPlayerStateEffect", StateEffectType.Flying),
                new KeyValuePair<string, StateEffectType>("SpringPlayerStateEffect", StateEffectType.Spring),
            };
            foreach (var state in states)
            {
                var prefab = EffectPrefab<PlayerStateEffect>(state.Key);
                prefab.GetComponent<PlayerStateEffect>().effectType = state.Value;
                list.Add(prefab);
            }
            manager.prefabs = list.ToArray();

            var magnet = Make("MoveToPlayerEffect", manager.transform);
            MagnetSphere(magnet);
            manager.moveToPlayerEffect = Add<MagnetEffect>(magnet);
            manager.moveToPlayerEffect.ignoreUpdateTimer = true;
        }

        static GameObject EffectPrefab<T>(string name) where T : BaseEffect
        {
            var prefab = Prefab(name);
            if (typeof(T) == typeof(MagnetEffect))
            {
                MagnetSphere(prefab);
            }
            var effect = Add<T>(prefab);
            Parts(effect, "Enemy", "FlyingEnemy");
            var shield = effect as ShieldEffect;
            if (shield != null)
            {
                shield.glowFx = Make("glowFx", prefab.transform);
            }
            var danger = effect as DangerConvertEffect;
            if (danger != null)
            {
                danger.fx = Fx("DangerConvertFx");
                danger.collectablePrefab = PickupOf(CollectableGPEType.CoinGold);
            }
            return prefab;
        }

        static void MagnetSphere(GameObject go)
        {
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var sphere = Trigger(go, 6f) as SphereCollider;
            sphere.center = new Vector3(0f, 1f, 0f);
        }

        // RunnerCamera > pivot > Main Camera (CameraController); CameraEffectManager with its named effects;
        // the boss battle's camera.
        static GameObject BuildCamera()
        {
            var root = Make("CameraRig");
            var runner = Add<RunnerCamera>(root);
            runner.autoTargetPlayer = true;
            runner.autoSnap = true;
            var pivot = Make("CameraPivot", root.transform);
            var cameraObject = Make("Main Camera", pivot.transform, new Vector3(0f, 4f, -8f));
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.AddComponent<Camera>();
            // The camera follows 4 above and 8 behind the player, across the three lanes.
            var follow = Add<CameraController>(cameraObject);
            follow.offset = new Vector3(0f, 4f, -8f);
            follow.horizontalBlock = new Vector2(-LaneWidth, LaneWidth);

            var effects = Add<CameraEffectManager>(Make("CameraEffectManager", root.transform));
            effects.cameraPivot = pivot.transform;
            effects.mainCamera = camera;
            effects.skillCamera = pivot.AddComponent<Animator>();
            effects.effectItems = new[]
            {
                Effect<FocusTargetEffect>(effects.transform, "FocusTargetEffect"),
                Effect<ShakeCameraController>(effects.transform, "ShakeCameraEffect"),
                Effect<CameraRotateEffect>(effects.transform, "RotateCameraEffect"),
                Effect<MoveToTargetEffect>(effects.transform, "MoveToTargetEffect"),
                Effect<CameraFovEffect>(effects.transform, "FovEffect"),
                Effect<CameraRotateAroundEffect>(effects.transform, "RotateAround"),
                Effect<ShakeCameraController>(effects.transform, "GaintShake"),
            };
            var speedline = Make("Speedline", effects.transform).AddComponent<ParticleSystem>();
            effects.screenEffects = new[] { speedline };
            // After an effect the camera gets back its own field of view, easing back over half a second. A hit shakes it
            // briefly (started without arguments, a shake runs on its own values); the giant's step harder, dying away.
            effects.originalFov = camera.fieldOfView;
            effects.resumeTime = 0.5f;
            var shake = effects.transform.Find("ShakeCameraEffect").GetComponent<ShakeCameraController>();
            shake.duration = 0.3f;
            shake.factor = 0.2f;
            var gaintShake = effects.transform.Find("GaintShake").GetComponent<ShakeCameraController>();
            gaintShake.duration = 0.5f;
            gaintShake.factor = 0.5f;
            gaintShake.needAttenuation = true;

            var boss = Make("BossBattleController", root.transform);
            var battle = Add<BossBattleController>(boss);
            battle.colors = new[] { Color.white, Color.red };
            battle.bgColors = new[] { Color.black, Color.black };
            battle.cameraPivot = pivot.transform;
            battle.cameraNode = cameraObject.transform;
            battle.targetPivot = Make("BossTargetPivot", boss.transform).transform;
            battle.mainCamera = camera;
            battle.cameraInstance = Make("BossCamera", boss.transform).AddComponent<Camera>();
            battle.clearCamera = Make("ClearCamera", boss.transform).AddComponent<Camera>();
            battle.timeScale = SlowMotion(Make("BossTimeScale", boss.transform));
            battle.cameraLerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            battle.offsetToEnemy = new Vector3(0f, 3f, -8f);
            battle.offsetToPlayer = new Vector3(0f, 4f, -8f);
            battle.cameraLocalPosition = new Vector3(0f, 4f, -8f);
            return root;
        }

        // A camera effect: a child object, inactive until CameraEffectManager starts it by name.
        static GameObject Effect<T>(Transform parent, string name) where T : BaseCameraEffect
        {
            var go = Make(name, parent);
            Add<T>(go);
            go.SetActive(false);
            return go;
        }

        // GameAudioManager plays its children's AudioSources by their names (one per AudioName).
        static GameObject BuildAudio()
        {
            var root = Make("GameAudioManager");
            foreach (string name in Enum.GetNames(typeof(AudioName)))
            {
                Make(name, root.transform).AddComponent<AudioSource>().clip = new AudioClip();
            }
            var manager = Add<GameAudioManager>(root);
            manager.loopBgm = root.transform.Find("Level_BGM") ? root.transform.Find("Level_BGM").GetComponent<AudioSource>() : null;
            if (manager.loopBgm != null)
            {
                manager.loopBgm.loop = true;
            }
            return root;
        }

        // How far ahead of the player the spawners' trigger box reaches. What a spawner spawns goes into the dynamic
        // group of the chunk that the player is on (ChunkManager.currentChunk, recycled with it), so the chunks' spawn
        // points stand more than this far from their start: the player is on the chunk when they are met.
        public const float SpawnAhead = 30f;

        // CoinSpawner, CollectableItemSpawner and EnemySpawner with a pooled prefab for each kind. The pools stay at
        // the scene root; the spawners themselves are trigger boxes (kinematic rigidbodies) that ride with the player,
        // reaching ahead, and spawn from the spawn points ("CoinSpawnPoint", "EnemySpawnPoint") of the chunks they meet.
        static GameObject BuildSpawners(out GameObject triggers)
        {
            var root = Make("Spawners");
            triggers = Make("SpawnerTriggers");

            var coins = SpawnerBox("CoinSpawner", triggers.transform);
            var coinSpawner = Add<CoinSpawner>(coins);
            coinSpawner.coinPool = Add<ObjectPool>(Make("CoinPool", root.transform));
            var coinConfigs = new List<CoinSpawner.CoinConfig>();
            foreach (CoinSpawner.CoinType type in Enum.GetValues(typeof(CoinSpawner.CoinType)))
            {
                var prefab = Prefab(type.ToString());
                Add<Coin>(prefab).value = CoinValue(type.ToString());
                Kinematic(prefab);
                Trigger(prefab, 0.5f);
                coinConfigs.Add(SerializedFields.Fill(new CoinSpawner.CoinConfig { type = type, prefab = prefab, preloadNumber = 5 }));
            }
            coinSpawner.configs = coinConfigs.ToArray();

            var items = SpawnerBox("CollectableItemSpawner", triggers.transform);
            var itemSpawner = Add<CollectableItemSpawner>(items);
            itemSpawner.colletableItemPool = Add<ObjectPool>(Make("CollectableItemPool", root.transform));
            var itemConfigs = new List<CollectableItemSpawner.CollectableItemConfig>();
            foreach (CollectableGPEType type in Enum.GetValues(typeof(CollectableGPEType)))
            {
                var prefab = PickupOf(type);
                itemConfigs.Add(SerializedFields.Fill(new CollectableItemSpawner.CollectableItemConfig { type = type, prefab = prefab, preloadNumber = 2, capacity = 20 }));
            }
            itemSpawner.configs = itemConfigs.ToArray();

            var enemies = SpawnerBox("EnemySpawner", triggers.transform);
            var enemySpawner = Add<EnemySpawner>(enemies);
            enemySpawner.enemyPool = Add<ObjectPool>(Make("EnemyPool", root.transform));
            enemySpawner.configs = new[]
            {
                EnemyConfig<AttackEnemy>(EnemySpawner.EnemyType.NormalAttack, "Enemy", 1f),
                EnemyConfig<CounterEnemy>(EnemySpawner.EnemyType.DashEnemy, "Enemy", 1f),
                EnemyConfig<FlyingEnemy>(EnemySpawner.EnemyType.FlyingEnemy, "FlyingEnemy", 1f),
                BossConfig(EnemySpawner.EnemyType.FireBoss),
                WaterBossConfig(),
            };
            return root;
        }

        // A spawner's trigger: a box across the three lanes, SpawnAhead in front of the player, on a kinematic body.
        static GameObject SpawnerBox(string name, Transform parent)
        {
            var go = Make(name, parent);
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, SpawnAhead);
            box.size = new Vector3(LaneWidth * 3f, 4f, 2f);
            return go;
        }

        static int CoinValue(string name)
        {
            if (name.Contains("Big"))
            {
                return 10;
            }
            if (name.Contains("Gold"))
            {
                return 5;
            }
            return name.Contains("Silver") ? 2 : 1;
        }

        static EnemySpawner.EnemyConfig EnemyConfig<T>(EnemySpawner.EnemyType type, string tag, float weight) where T : Component
        {
            var prefab = Prefab(type.ToString());
            prefab.tag = tag;
            // Its own kinematic body: what meets it (the player's target sensor …) finds the enemy by attachedRigidbody,
            // not the chunk's dynamic group that it stands in.
            Kinematic(prefab);
            var body = prefab.AddComponent<CharacterController>();
            body.center = new Vector3(0f, 1f, 0f);
            var enemy = Add<T>(prefab);
            EnemyModel(prefab.transform);
            Parts(enemy, "Player");
            var shootPoint = Make("ShootPoint", prefab.transform, new Vector3(0f, 1.5f, -0.5f)).transform;
            var flying = enemy as FlyingEnemy;
            if (flying != null)
            {
                flying.bulletPrefab = EnemyBullet();
                flying.shootPoint = shootPoint;
            }
            var attack = enemy as AttackEnemy;
            if (attack != null)
            {
                attack.shootConfig.bulletPrefab = EnemyBullet();
                attack.shootConfig.shootPoint = shootPoint;
                // The normal enemy strikes (AttackType.Normal) when its attack sensor meets the player: the blow's box
                // stands before it on the player's side, live for the half second the player takes from the sensor to
                // the enemy, and takes the boss shot's attack point from the player.
                attack.attackType = AttackEnemy.AttackType.Normal;
                attack.normalAttackConfig.attackEndTime = 0.5f;
                attack.attackBox.transform.localPosition = new Vector3(0f, 1f, -1.5f);
                attack.attackBox.damage.sender = prefab;
                attack.attackBox.damage.damagePoint = BossAttackPoint;
            }
            // The dash enemy is countered by three swipes, each in its 1.5 s. A counter that the player misses is its blow
            // (CounterController.EnableMissHint): an EnemyCounter attack, which the player dies of in its own way
            // (PlayerController.CounterDeadState, entered when the blow leaves him dead): it kills outright, as the bomb
            // crate's blast kills an enemy (Crate.BombAction's 10000).
            var counter = enemy as CounterEnemy;
            if (counter != null)
            {
                counter.counterMaxCount = 3;
                counter.counterTimeSpan = 1.5f;
                counter.attackBox.damage.sender = prefab;
                counter.attackBox.damage.attackType = GenericAttackType.EnemyCounter;
                counter.attackBox.damage.damagePoint = 10000f;
            }
            // The fx that a hit creates (and the attack enemy's wreck where it dies), from the fx pool.
            if (attack != null)
            {
                attack.hitFx = Fx(type + "HitFx");
                attack.deadWreck = Fx(type + "DeadWreck");
            }
            if (flying != null)
            {
                flying.hitFx = Fx(type + "HitFx");
            }
            return SerializedFields.Fill(new EnemySpawner.EnemyConfig { type = type, prefab = prefab, preloadNumber = 2, probabilityWeight = weight });
        }

        // What a boss shot takes from the player, or from the boss when it is sent back.
        const float BossAttackPoint = 10f;

        // The boss's HP: three of its shots sent back, one for each stage of its fight: the hit that takes it to half its HP
        // (hpEventSequence) makes it dizzy for the player's counter, another makes it escape (escapeCount 1), the last kills it.
        const float BossHP = 3f * BossAttackPoint;

        // The water boss's HP: what the player's shots take in some 10 s.
        const float WaterBossHP = 300f;

        // The boss (BossEnemy) that a boss chunk's zone spawns: never drawn at random (weight 0). Its battle starts when the
        // player comes into its target sensor, 30 behind it; it shoots projectiles down the lanes, which the player's shot
        // sends back at it; the camera points, the HP display and the model that it hides while it flies in.
        static EnemySpawner.EnemyConfig BossConfig(EnemySpawner.EnemyType type)
        {
            var config = EnemyConfig<BossEnemy>(type, "Enemy", 0f);
            var prefab = config.prefab;
            var boss = prefab.GetComponent<BossEnemy>();
            boss.hp = BossHP;
            boss.attackPoint = BossAttackPoint;
            boss.battleDitance = 20f;
            boss.cameraHoldTime = 1f;
            boss.tauntDuration = 1f;
            boss.dizzyDuration = 2f;
            // After the counter the boss backs off as fast as the player rushed at it, until it is battleDitance ahead again;
            // it escapes as fast, out of sight on the track laid ahead (the chunk the player is on and the next).
            boss.backForwardSpeed = BoostMoveSpeed;
            boss.escapeSpeed = BoostMoveSpeed;
            boss.relaxTime = new Vector2(3f, 5f);
            boss.hpEventSequence = new[] { 0.5f };
            boss.bossRoot = prefab.transform.Find("Model").gameObject;
            BattleSensorAndCamera(prefab, boss.targetSensor, out boss.cameraPoints, out boss.cameraFollowPoint);
            boss.hurtFxPoints = new[] { Make("HurtFxPoint", prefab.transform, new Vector3(0f, 1.5f, 0f)).transform };
            boss.hurtFx = Prefab("BossHurtFx");
            var info = Make("Info", prefab.transform, new Vector3(0f, 3f, 0f));
            boss.infoDisplay = Make("HP", info.transform).AddComponent<UnityEngine.UI.Text>();
            boss.infoFill = Make("Fill", info.transform).AddComponent<UnityEngine.UI.Image>();
            var shootPoint = prefab.transform.Find("ShootPoint");
            var projectile = BossProjectile();
            boss.shootConfig.projectile = projectile;
            boss.shootConfig.shootPoint = shootPoint;
            boss.shootConfig.weight = new[] { 1f, 1f, 1f };
            // One shot in three can be sent back, as in the tutorial's waves (one of the three lanes' shots).
            boss.shootConfig.revertPropability = 1f / 3f;
            boss.backShootConfig.projectile = projectile;
            boss.backShootConfig.distance2Player = 10f;
            boss.backShootConfig.attackAnimationCount = 1;
            boss.backShootConfig.waitDuration = 1f;
            boss.bigShootPrefab = projectile;
            boss.moveInConfig.modelPoint = boss.bossRoot.transform;
            boss.moveInConfig.moveInSpline = Spline("MoveInSpline", prefab.transform, 0f, 20f);
            boss.moveInConfig.moveDuration = 1f;
            boss.deadConfig.deadDelayDuration = 1f;
            boss.deadConfig.deadBackDuration = 1f;
            boss.deadConfig.deadBackSpeed = 5f;
            boss.deadConfig.deadBackSpeedCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            prefab.GetComponentInChildren<Animator>(true).runtimeAnimatorController = BossAnimatorController();
            return config;
        }

        // The battle's sensor, 30 behind the boss across the lanes, and the camera's points at the boss.
        static void BattleSensorAndCamera(GameObject prefab, SensorController sensor, out Transform[] cameraPoints, out Transform followPoint)
        {
            sensor.transform.localPosition = new Vector3(0f, 1f, -15f);
            sensor.GetComponent<BoxCollider>().size = new Vector3(LaneWidth * 3f, 4f, 30f);
            cameraPoints = new[] { Make("CameraPoint", prefab.transform, new Vector3(0f, 3f, -6f)).transform };
            followPoint = Make("CameraFollowPoint", prefab.transform, new Vector3(0f, 2f, 0f)).transform;
        }

        // The water boss (a PanzerBoss with isWaterBoss) that the other boss chunk's zone spawns, never drawn at random: its
        // battle starts as the fire boss's, it falls from above (MoveIn) with its model, then drops its attacks' bullets
        // on the lanes from its shoot point, each taking the fire boss's shot's damage; the player's shots hurt it.
        static EnemySpawner.EnemyConfig WaterBossConfig()
        {
            var config = EnemyConfig<PanzerBoss>(EnemySpawner.EnemyType.WaterBoss, "Enemy", 0f);
            var prefab = config.prefab;
            var boss = prefab.GetComponent<PanzerBoss>();
            boss.isWaterBoss = true;
            boss.damage.damagePoint = BossAttackPoint;
            boss.battleDitance = 20f;
            boss.tauntDuration = 1f;
            boss.moveInHeight = 10f;
            boss.downGravity = -20f;
            boss.bossRoot = prefab.transform.Find("Model").gameObject;
            boss.modelRoot = boss.bossRoot.transform.Find("Body").gameObject;
            boss.jumpAttackConfig.jumpAttackWaitTime = 1f;
            boss.jumpAttackConfig.verticalShootPoint = prefab.transform.Find("ShootPoint");
            BattleSensorAndCamera(prefab, boss.moveSensor, out boss.cameraPoints, out boss.cameraFollowPoint);
            return config;
        }

        // The water boss's cyclone (BulletEx): dropped on a lane, it comes back down the lane at the player.
        static GameObject Cyclone()
        {
            var prefab = Prefab("Cyclone");
            Kinematic(prefab);
            Trigger(prefab, 0.5f);
            var cyclone = Add<BulletEx>(prefab);
            cyclone.locomotion = Add<LaneLocomotion>(prefab);
            cyclone.startSpeed = cyclone.moveSpeed = -10f;
            cyclone.lifeTime = 5f;
            return prefab;
        }

        // The boss model's controller, as the states that BossEnemy waits for are tagged in it: the moves on the base
        // layer; the attack (trigger Attack, tag Attack), the hurts (LeftHurt/RightHurt/CenterHurt, tag Hurt) and the
        // counter hurt on layer 1; the death (Die, tag Death) on layer 2; each plays its clip once and leaves.
        static UnityEditor.Animations.AnimatorController BossAnimatorController()
        {
            var controller = new UnityEditor.Animations.AnimatorController();
            controller.name = "FireBoss";
            foreach (var trigger in new[] { "Attack", "LeftHurt", "RightHurt", "CenterHurt", "CounterHurt", "Die" })
            {
                controller.AddParameter(trigger, AnimatorControllerParameterType.Trigger);
            }
            controller.AddParameter("Speed", AnimatorControllerParameterType.Int);
            controller.AddLayer("Base");
            controller.layers[0].stateMachine.AddState("Run");
            controller.AddLayer("Action");
            var action = controller.layers[1].stateMachine;
            action.AddState("Null");
            OnceState(action, "Attack", "Attack", 0.8f, "Attack");
            OnceState(action, "LeftHurt", "Hurt", 1f, "LeftHurt");
            OnceState(action, "RightHurt", "Hurt", 1f, "RightHurt");
            OnceState(action, "CenterHurt", "Hurt", 1f, "CenterHurt");
            OnceState(action, "CounterHurt", "CounterHurt", 0.5f, "CounterHurt");
            controller.AddLayer("Death");
            var death = controller.layers[2].stateMachine;
            death.AddState("Null");
            OnceState(death, "Death", "Death", 1.5f, "Die");
            return controller;
        }

        // A state entered from any state by the trigger, that plays its clip of this length once and leaves.
        static void OnceState(UnityEditor.Animations.AnimatorStateMachine machine, string name, string tag, float length, string trigger)
        {
            var state = machine.AddState(name);
            state.tag = tag;
            var clip = new AnimationClip();
            clip.name = name;
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 0f, length, 0f));
            state.motion = clip;
            machine.AddAnyStateTransition(state).AddCondition(UnityEditor.Animations.AnimatorConditionMode.If, 0f, trigger);
            var leave = state.AddExitTransition();
            leave.hasExitTime = true;
            leave.exitTime = 1f;
        }

        // The boss's shot: a Projectile that flies down its lane with an attack box that hurts the player, on a
        // kinematic trigger (the player's bullets meet it and send it back).
        static GameObject BossProjectile()
        {
            var prefab = Prefab("BossProjectile");
            prefab.tag = "Enemy";
            Kinematic(prefab);
            Trigger(prefab, 0.5f);
            var projectile = Add<Projectile>(prefab);
            projectile.locomotion = Add<LaneLocomotion>(prefab);
            projectile.attackBox = PlayerAttackBox(prefab.transform, "AttackBox");
            projectile.attackBox.targetTags = new[] { "Player" };
            projectile.fx = Fx("BossProjectileFx");
            projectile.revertFx = Fx("BossProjectileRevertFx");
            return prefab;
        }

        // The bullet that shooting enemies fire at the player: a TargetLockBullet on a kinematic trigger sphere, with
        // the hint that marks where it lands and its explosion.
        static GameObject enemyBullet;

        static GameObject EnemyBullet()
        {
            if (enemyBullet != null)
            {
                return enemyBullet;
            }
            enemyBullet = Prefab("EnemyBullet");
            var body = enemyBullet.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            Trigger(enemyBullet, 0.3f);
            var bullet = Add<TargetLockBullet>(enemyBullet);
            bullet.targetTags = new[] { "Player" };
            // It takes from the player what an enemy's blow and the boss's shot take.
            bullet.damageArgs.damagePoint = BossAttackPoint;
            bullet.groundMask = LayerMask.GetMask(GroundLayer);
            bullet.hintItem = Make("HintItem", enemyBullet.transform);
            bullet.explosionPrefab = Fx("BulletExplosion");
            return enemyBullet;
        }

        // An enemy's model: its Animator and AnimatorStateController with a body Renderer under them.
        static void EnemyModel(Transform parent)
        {
            var model = Make("Model", parent);
            model.AddComponent<Animator>();
            Add<AnimatorStateController>(model);
            Make("Body", model.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        }

        // The parts that a prefab held as its own children, one per serialized reference of the component left empty:
        // sensors and attack boxes (trigger boxes aimed at the given tags), its LaneLocomotion, its particle systems
        // and time-scale helpers, each named after the field.
        static void Parts(Component owner, params string[] targetTags)
        {
            Parts(owner, owner, targetTags, 2);
        }

        // The same for the serialized config classes that the component holds (deathConfig.deadFx …), to this depth.
        static void Parts(Component owner, object holder, string[] targetTags, int depth)
        {
            var root = owner.transform;
            foreach (FieldInfo f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                if (depth > 0 && type.IsClass && type != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(type)
                    && type.IsDefined(typeof(SerializableAttribute), false))
                {
                    var config = f.GetValue(holder);
                    if (config != null)
                    {
                        Parts(owner, config, targetTags, depth - 1);
                    }
                    continue;
                }

                var current = f.GetValue(holder) as UnityEngine.Object;
                if (current)
                {
                    continue;
                }
                if (f.FieldType == typeof(SensorController))
                {
                    f.SetValue(holder, Sensor(root, f.Name, new Vector3(0f, 1f, -4f), targetTags));
                }
                else if (f.FieldType == typeof(AttackBox))
                {
                    var box = PlayerAttackBox(root, f.Name);
                    box.targetTags = targetTags;
                    f.SetValue(holder, box);
                }
                else if (f.FieldType == typeof(LaneLocomotion))
                {
                    f.SetValue(holder, owner.GetComponent<LaneLocomotion>() ?? Add<LaneLocomotion>(owner.gameObject));
                }
                else if (f.FieldType == typeof(ParticleSystem))
                {
                    f.SetValue(holder, Make(f.Name, root).AddComponent<ParticleSystem>());
                }
                else if (f.FieldType == typeof(TimeScaleController))
                {
                    f.SetValue(holder, SlowMotion(Make(f.Name, root)));
                }
            }
        }

        // A pickup prefab: the item's component on a trigger sphere, tagged as the pickups are, with its kind.
        static T Pickup<T>(string name, CollectableGPEType type) where T : CollectableItem
        {
            var prefab = Prefab(name);
            prefab.tag = "Collectable";
            var item = Add<T>(prefab);
            item.gpeType = type;
            item.enableRotate = true;
            Kinematic(prefab);
            Trigger(prefab, 0.5f);
            return item;
        }

        // The effect that each power-up pickup starts (ItemEffectManager's prefab of that name).
        static readonly Dictionary<CollectableGPEType, EffectType> PickupEffects = new Dictionary<CollectableGPEType, EffectType>
        {
            { CollectableGPEType.ItemHP, EffectType.HPModifyEffect },
            { CollectableGPEType.ItemMagnet, EffectType.MagnetEffect },
            { CollectableGPEType.ItemDef, EffectType.ShieldEffect },
            { CollectableGPEType.ItemRush, EffectType.BoostPlayerStateEffect },
            { CollectableGPEType.ItemDouble, EffectType.DoubleScoreEffect },
            { CollectableGPEType.ItemGold, EffectType.DoubleCoinEffect },
            { CollectableGPEType.ItemChange, EffectType.DangerConvertEffect },
            { CollectableGPEType.ItemRevert, EffectType.CoinUpgradeEffect },
            { CollectableGPEType.ItemGaint, EffectType.GaintPlayerStateEffect },
            { CollectableGPEType.ItemDriving, EffectType.DrivingPlayerStateEffect },
        };

        static GameObject PickupOf(CollectableGPEType type)
        {
            string name = type.ToString();
            if (name.StartsWith("Coin"))
            {
                var coin = Pickup<CoinItem>(name, type);
                coin.value = CoinValue(name);
                return coin.gameObject;
            }
            if (name.StartsWith("Score"))
            {
                var score = Pickup<ScoreItem>(name, type);
                score.value = name.StartsWith("ScoreMedium") || type == CollectableGPEType.ScoreFly ? 50f : 10f;
                return score.gameObject;
            }
            EffectType effect;
            if (PickupEffects.TryGetValue(type, out effect))
            {
                var item = Pickup<CollectableEffectItem>(name, type);
                item.itemType = effect;
                item.targetScale = Vector3.one;
                return item.gameObject;
            }
            switch (type)
            {
                case CollectableGPEType.Diamond:
                    var diamond = Pickup<DiamondItem>(name, type);
                    diamond.value = 1;
                    return diamond.gameObject;
                case CollectableGPEType.Energy: return Pickup<EnergyItem>(name, type).gameObject;
                case CollectableGPEType.Treasure: return Pickup<TreasureItem>(name, type).gameObject;
                default:
                    var other = Pickup<ScoreItem>(name, type);
                    other.value = 10f;
                    return other.gameObject;
            }
        }

        // The pickups ride on kinematic bodies: the magnet pulls what it meets by its attachedRigidbody.
        static void Kinematic(GameObject go)
        {
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
        }

        static Collider Trigger(GameObject go, float radius)
        {
            var sphere = go.AddComponent<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = true;
            return sphere;
        }

        // GameInput reads TouchInput's swipes and taps (and the axes): left/right switch lanes, up jumps, down
        // slides, a double tap attacks (Bomb), a single tap takes the weapon skill.
        static GameObject BuildInput()
        {
            var root = Make("GameInput");
            var touch = Add<TouchInput>(root);
            var input = Add<GameInput>(root);
            input.touchInput = touch;
            input.EnableInput = true;
            input.inputConfigs = new[]
            {
                InputConfig(GameInput.VirtualButton.Left, GameInput.AxisInput.Negative, "Horizontal", GameInput.SwipeInput.SwipeLeft),
                InputConfig(GameInput.VirtualButton.Right, GameInput.AxisInput.Positive, "Horizontal", GameInput.SwipeInput.SwipeRight),
                InputConfig(GameInput.VirtualButton.Up, GameInput.AxisInput.Positive, "Vertical", GameInput.SwipeInput.SwipeUp),
                InputConfig(GameInput.VirtualButton.Down, GameInput.AxisInput.Negative, "Vertical", GameInput.SwipeInput.SwipeDown),
                InputConfig(GameInput.VirtualButton.Bomb, GameInput.AxisInput.Button, "Fire1", GameInput.SwipeInput.DoubleTap),
                InputConfig(GameInput.VirtualButton.SingleTap, GameInput.AxisInput.None, string.Empty, GameInput.SwipeInput.SingleTap),
            };
            return root;
        }

        static GameInput.InputConfig InputConfig(GameInput.VirtualButton button, GameInput.AxisInput axis, string axisName, GameInput.SwipeInput swipe)
        {
            return new GameInput.InputConfig { input = button, axisInput = axis, axisName = axisName, swipeInput = swipe };
        }

        // ChunkManager with the level config (one scene style, its random, treasure and boss groups), the intro
        // chunk the player starts on, and the nodes the chunks are laid under.
        static GameObject BuildTrack(out Chunk introChunk)
        {
            var root = Make("ChunkManager");
            var manager = Add<ChunkManager>(root);
            manager.freeNode = Make("FreeNode", root.transform).transform;
            manager.generatedNode = Make("GeneratedNode", root.transform).transform;
            manager.sceneStartNode = Make("SceneStartNode", root.transform).transform;
            manager.levelType = IsEndless ? ChunkManager.LevelType.Endless : ChunkManager.LevelType.StoryMode;
            manager.useNewRandomMode = true;
            // Each chunk laid is a fresh copy of its prefab, destroyed when recycled: a reused instance could be laid
            // again while it still waited in the pending queue, and was then recycled under the player.
            manager.useDynamicChunk = true;
            manager.minDistance = 80f;
            manager.maxDistance = 120f;
            manager.pendingDistance = 100f;
            manager.pendingQueueCount = 3;
            manager.changeStyleDistance = IsEndless ? BossDistance : float.MaxValue;
            manager.treasureDistance = IsEndless ? TreasureDistance : float.MaxValue;
            manager.currentActiveStyle = new[] { "Forest" };

            var config = ScriptableObject.CreateInstance<LevelConfig>();
            var style = SerializedFields.Fill(new LevelConfig.SceneStyle { sceneStyle = "Forest" });
            style.levelGroupList.Add(Group("Group1", LevelConfig.GroupType.Random, "Forest_A", "Forest_B", "Forest_C", "Forest_D", "Forest_E", "Forest_F"));
            style.levelGroupList.Add(Group(LevelConfig.TreasueGroupName, LevelConfig.GroupType.Treaure, "Forest_Chest"));
            // The boss: after BossDistance of run a boss chunk ("GroupBoss": the fire boss's or the water boss's, the first
            // drawn at random, then the other in turn) with its zone, then the chunks run during the battle ("GroupBossChunk")
            // until the boss dies.
            style.levelGroupList.Add(Group("GroupBoss", LevelConfig.GroupType.Boss, "Forest_Boss", "Forest_WaterBoss"));
            style.levelGroupList.Add(Group("GroupBossChunk", LevelConfig.GroupType.BossChunk, "Forest_BossRun_A", "Forest_BossRun_B", "Forest_BossRun_C", "Forest_BossRun_D", "Forest_BossRun_E", "Forest_BossRun_F"));
            config.sceneStyleList.Add(style);
            manager.levelConfig = config;

            manager.storyModeChunks = new List<Chunk>();
            for (int i = 0; i < StoryChunkCount; i++)
            {
                manager.storyModeChunks.Add(ChunkPrefab("Story_" + i, false));
            }
            manager.storyModeChunks.Add(ChunkPrefab("Story_Goal", true));

            introChunk = Chunk(Make("IntroChunk", root.transform), "IntroChunk", false);
            introChunk.markInUse = false;
            manager.lastChunk = introChunk;
            return root;
        }

        static LevelConfig.LevelGroup Group(string name, LevelConfig.GroupType type, params string[] chunkNames)
        {
            var group = SerializedFields.Fill(new LevelConfig.LevelGroup { groupName = name, groupType = type });
            foreach (var chunkName in chunkNames)
            {
                group.levelPrefabList.Add(ChunkPrefab(chunkName, false));
                group.chunkNameList.Add(chunkName);
            }
            return group;
        }

        static Chunk ChunkPrefab(string name, bool goal)
        {
            return Chunk(Prefab(name), name, goal);
        }

        // A chunk: its three lanes, start and end nodes, the trigger at its start that recycles the chunk behind,
        // a coin spawn point in the middle, and (for the last story chunk) the goal zone and, 20 further, its victory fx
        // where the player stops (VictoryState), short of the chunk's end, where the track ends.
        static Chunk Chunk(GameObject go, string name, bool goal)
        {
            var chunk = Add<Chunk>(go);
            float length = ChunkLength;
            var lanes = LaneSplines(go.transform, name, length);
            chunk.centerLane = lanes[1];
            chunk.extraLanes = new Lane[0];
            chunk.splines = new[] { lanes[0].GetComponent<CurvySpline>(), lanes[1].GetComponent<CurvySpline>(), lanes[2].GetComponent<CurvySpline>() };
            chunk.startNode = Make("StartNode", go.transform).transform;
            chunk.endNode = Make("EndNode", go.transform, new Vector3(0f, 0f, length)).transform;
            chunk.trigger = Make("Trigger", go.transform, new Vector3(0f, 0f, 1f)).transform;
            chunk.distance = length;
            chunk.style = "Forest";
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 1f);
            box.size = new Vector3(LaneWidth * 3f, 2f, 1f);

            // The road: a solid box under the three lanes, its top at the lanes' height, on the ground layer.
            var ground = Make("Ground", go.transform);
            ground.layer = LayerMask.NameToLayer(GroundLayer);
            ground.tag = "Ground";
            var road = ground.AddComponent<BoxCollider>();
            road.center = new Vector3(0f, -0.5f, length / 2f);
            road.size = new Vector3(LaneWidth * 4f, 1f, length);

            SpawnPoints(chunk, name);

            if (name.EndsWith("Boss"))
            {
                BossZone(chunk, name == "Forest_Boss" ? EnemySpawner.EnemyType.FireBoss : EnemySpawner.EnemyType.WaterBoss);
            }

            if (goal)
            {
                var goalZone = Make("GoalZone", go.transform, new Vector3(0f, 0f, ChunkLength - 30f));
                var trigger = Add<GeneralTrigger>(goalZone);
                trigger.triggerType = GeneralTrigger.TriggerType.GoalZone;
                trigger.spline = chunk.splines[1];
                trigger.trigger = goalZone;
                trigger.victoryFx = Make("VictoryFx", go.transform, new Vector3(0f, 0f, ChunkLength - 10f)).AddComponent<ParticleSystem>();
                var goalBox = goalZone.AddComponent<BoxCollider>();
                goalBox.isTrigger = true;
                goalBox.size = new Vector3(LaneWidth * 3f, 4f, 1f);
            }
            return chunk;
        }

        // A boss chunk's zone: a GeneralTrigger (BossZone) across the lanes that the player runs into, and its spawn point
        // (its boss, with the BossEnemyConfig of its attack waves: the fire boss's shots, the water boss's cyclones) ahead;
        // the spawn point is the chunk's first element point, as ChunkManager reads the boss's kind from it.
        static void BossZone(Chunk chunk, EnemySpawner.EnemyType type)
        {
            var zone = Make("BossZone", chunk.transform, new Vector3(0f, 0f, 10f));
            var trigger = Add<GeneralTrigger>(zone);
            trigger.triggerType = GeneralTrigger.TriggerType.BossZone;
            trigger.spline = chunk.splines[1];
            trigger.trigger = zone;
            var box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(LaneWidth * 3f, 4f, 1f);

            bool fire = type == EnemySpawner.EnemyType.FireBoss;
            var pointObject = Make(type.ToString(), zone.transform, new Vector3(0f, 0f, 40f));
            var spawnPoint = Add<EnemySpawnPoint>(pointObject);
            spawnPoint.enemyType = type;
            spawnPoint.enemyHP = fire ? BossHP : WaterBossHP;
            spawnPoint.enemyScore = 100f;
            spawnPoint.feverEnergy = 20f;
            spawnPoint.initConfig.curvySpline = chunk.splines[1];
            var bossConfig = Add<BossEnemyConfig>(pointObject);
            bossConfig.attackPatterns = new[]
            {
                SerializedFields.Fill(new BossEnemyConfig.AttackConfig { attackPattern = fire ? BossAttackPattern.ForwardShoot : BossAttackPattern.SmallCycloneAttack,
                    attackWaveMin = 1, attackWaveMax = 2, bulletPrefab = fire ? null : Cyclone() }),
            };
            bossConfig.escapeCount = 1;
            bossConfig.escapeDuration = 2;
            bossConfig.relaxTimeRange = new Vector2(3f, 5f);
            trigger.spawnPoint = spawnPoint;
            var point = Add<GameElementPoint>(pointObject);
            point.pointType = GameElementPoint.PointType.EnemyElement;
            point.owner = chunk;
            chunk.elementsPoints.Add(point);
        }

        // What each chunk holds besides its track: the kind of pickup that stands in the middle of its coin line,
        // and the enemy that waits at its end (None: no enemy). The intro chunk holds neither, nor does the goal chunk: the
        // result's figures are read at its goal zone, and nothing stands past it.
        static readonly Dictionary<string, KeyValuePair<CollectableGPEType, EnemySpawner.EnemyType>> ChunkContents = new Dictionary<string, KeyValuePair<CollectableGPEType, EnemySpawner.EnemyType>>
        {
            { "Forest_A", Contents(CollectableGPEType.ScoreSmall1, EnemySpawner.EnemyType.None) },
            { "Forest_B", Contents(CollectableGPEType.Diamond, EnemySpawner.EnemyType.NormalAttack) },
            { "Forest_C", Contents(CollectableGPEType.Energy, EnemySpawner.EnemyType.None) },
            { "Forest_D", Contents(CollectableGPEType.ItemMagnet, EnemySpawner.EnemyType.DashEnemy) },
            { "Forest_E", Contents(CollectableGPEType.ScoreMedium1, EnemySpawner.EnemyType.None) },
            { "Forest_F", Contents(CollectableGPEType.ItemDef, EnemySpawner.EnemyType.FlyingEnemy) },
            { "Forest_Chest", Contents(CollectableGPEType.Treasure, EnemySpawner.EnemyType.None) },
            { "Story_0", Contents(CollectableGPEType.ScoreSmall1, EnemySpawner.EnemyType.None) },
            { "Story_1", Contents(CollectableGPEType.Diamond, EnemySpawner.EnemyType.NormalAttack) },
            { "Story_2", Contents(CollectableGPEType.Energy, EnemySpawner.EnemyType.None) },
            { "Story_3", Contents(CollectableGPEType.ScoreMedium1, EnemySpawner.EnemyType.NormalAttack) },
        };

        static KeyValuePair<CollectableGPEType, EnemySpawner.EnemyType> Contents(CollectableGPEType middle, EnemySpawner.EnemyType enemy)
        {
            return new KeyValuePair<CollectableGPEType, EnemySpawner.EnemyType>(middle, enemy);
        }

        // A chunk's spawn points, met by the spawners' trigger that rides ahead of the player:
        // - a coin line on the center lane: a "CoinSpawnPoint" trigger with its CollectableItemSpwanPoint and a group of
        //   five marks, the middle one overridden (GPESpawnElement) by the chunk's own kind of pickup;
        // - in Forest_C also a single coin of the old CoinSpawner (a CoinSpawnPoint);
        // - in Story_1 the level's gift package (PackageItem: one a level, GameData.maxPackageCount; hidden in an endless
        //   run) on the center lane ahead of the coin line;
        // - before an energy rune, the trigger of its in-level hint (TutorialTrigger, EnergyItemHint) across the lanes;
        // - an "EnemySpawnPoint" trigger with the EnemySpawnPoint of the chunk's enemy on the center lane.
        static void SpawnPoints(Chunk chunk, string name)
        {
            KeyValuePair<CollectableGPEType, EnemySpawner.EnemyType> contents;
            if (!ChunkContents.TryGetValue(name, out contents))
            {
                return;
            }
            var lane = chunk.splines[1];

            var line = Make("GPESpawnPoint", chunk.transform, new Vector3(0f, 1f, 35f));
            line.tag = "CoinSpawnPoint";
            Trigger(line, 1f);
            var point = Add<CollectableItemSpwanPoint>(line);
            point.gpeType = CollectableGPEType.CoinGold;
            point.spline = lane;
            point.groupNode = Make("Group", chunk.transform).transform;
            for (int i = 0; i < 5; i++)
            {
                var mark = Make("Mark" + i, point.groupNode, new Vector3(0f, 1f, 38f + 4f * i));
                if (i == 2)
                {
                    Add<GPESpawnElement>(mark).overrideType = contents.Key;
                }
            }

            if (name == "Forest_C")
            {
                var coin = Make("CoinSpawnPoint", chunk.transform, new Vector3(0f, 1f, 40f));
                coin.tag = "CoinSpawnPoint";
                Trigger(coin, 0.5f);
                Add<CoinSpawnPoint>(coin).coinType = CoinSpawner.CoinType.CoinSilver;
            }

            if (name == "Story_1")
            {
                var package = Make("PackageItem", chunk.transform, new Vector3(0f, 1f, 20f));
                package.tag = "Collectable";
                Kinematic(package);
                Trigger(package, 0.5f);
                // GameMain.GameDropPackage pops the clear-level bundle.
                Add<PackageItem>(package).configs = new[] { new PackageItem.PackageConfig { category = Gravity.IxvoVia.PackageCategoryFlag.ClearLevelBundle, probabilityWeight = 1f } };
            }

            if (contents.Key == CollectableGPEType.Energy)
            {
                var hint = Make("TutorialTrigger", chunk.transform, new Vector3(0f, 1f, 30f));
                var hintBox = hint.AddComponent<BoxCollider>();
                hintBox.isTrigger = true;
                hintBox.size = new Vector3(LaneWidth * 3f, 2f, 1f);
                Add<TutorialTrigger>(hint).triggerType = TutorialManager.TutorialTrigger.EnergyItemHint;
            }

            if (contents.Value != EnemySpawner.EnemyType.None)
            {
                var enemyPoint = Make("EnemySpawnPoint", chunk.transform, new Vector3(0f, 0f, 36f));
                enemyPoint.tag = "EnemySpawnPoint";
                Trigger(enemyPoint, 1f);
                var enemy = Add<EnemySpawnPoint>(Make(contents.Value.ToString(), enemyPoint.transform, new Vector3(0f, 0f, 18f)));
                enemy.enemyType = contents.Value;
                enemy.enemyHP = 50f;
                enemy.enemyScore = 50f;
                enemy.feverEnergy = 10f;
                enemy.initConfig.curvySpline = lane;
            }
        }

        // The player: CharacterController tagged "Player", PlayerController with its configs and helpers,
        // LaneLocomotion on the intro chunk's center lane, the model (CustomizationController), the sensors and the
        // attack boxes, and the particle systems that the states play.
        static GameObject BuildPlayer(Chunk introChunk)
        {
            var root = Make("Player");
            root.tag = "Player";
            root.transform.position = new Vector3(0f, 0f, 2f);
            var body = root.AddComponent<CharacterController>();
            body.center = new Vector3(0f, 1f, 0f);
            body.height = 2f;
            body.radius = 0.5f;

            var locomotion = Add<LaneLocomotion>(root);
            var player = Add<PlayerController>(root);
            player.locomotion = locomotion;
            player.enableMove = true;
            player.attributeConfig = Add<PlayerConfig>(root);
            player.skillManager = Add<SkillManager>(root);
            player.attackController = Add<AttackController>(root);
            player.attackController.owner = player;
            player.counterController = Add<CounterController>(root);
            player.perfectAttackController = Add<PerfectAttackController>(root);
            player.boostController = Add<BoostController>(root);
            player.comboController = Add<ComboController>(root);
            player.availableTargets = Add<AvailableTargets>(root);
            player.hurtTimeScaleController = SlowMotion(Make("HurtTimeScale", root.transform));
            player.goalZoneScaleController = SlowMotion(Make("GoalZoneTimeScale", root.transform));
            player.throwScaleController = SlowMotion(Make("ThrowTimeScale", root.transform));

            var model = Make("Model", root.transform);
            player.customization = Add<CustomizationController>(model);
            player.customization.petPoint = Make("PetPoint", model.transform).transform;
            player.customization.attackFxPoint = Make("AttackFxPoint", model.transform).transform;
            player.customization.airAttackFxPoint = Make("AirAttackFxPoint", model.transform).transform;
            player.customization.springAttachPoint = Make("SpringAttachPoint", model.transform).transform;
            PrepareModels(player.customization);
            PrepareSkills();
            Add<SpriteShadow>(Make("Shadow", root.transform));

            player.blockSensor = Sensor(root.transform, "BlockSensor", new Vector3(0f, 1f, 0.8f), "Block", "Enemy");
            player.footSensor = Sensor(root.transform, "FootSensor", Vector3.zero, "Ground");
            player.enemySensor = Sensor(root.transform, "EnemySensor", new Vector3(0f, 1f, 8f), "Enemy", "FlyingEnemy");
            player.footObstacleSensor = Sensor(root.transform, "FootObstacleSensor", new Vector3(0f, 0.2f, 0.5f), "Block");

            player.rollingConfig.attackBox = PlayerAttackBox(root.transform, "RollingAttackBox", GenericAttackType.PlayerSlide);
            player.rollingConfig.attackSensor = Sensor(root.transform, "RollingAttackSensor", new Vector3(0f, 0.5f, 1f), "Enemy");
            player.rollingConfig.colliderHeight = 1f;
            player.rollingConfig.colliderCenter = new Vector3(0f, 0.5f, 0f);
            player.rollingConfig.duration = 0.8f;
            player.impactConfig.attackBox = PlayerAttackBox(root.transform, "ImpactAttackBox", GenericAttackType.PlayerImpact);
            player.skillManager.transformSkill = Add<TransformSkill>(Make("TransformSkill", root.transform));
            // The shot's target sensor reaches 40 ahead across the three lanes.
            player.attackController.targetSensor = Sensor(root.transform, "TargetSensor", new Vector3(0f, 1.5f, 20f), "Enemy", "FlyingEnemy");
            player.attackController.targetSensor.GetComponent<BoxCollider>().size = new Vector3(LaneWidth * 3f, 3f, 40f);
            // The automatic shot: a bullet from the left and the right shoot point in turn at the closest target, the
            // player's damage sent from the player; fired bullets rest under the free node.
            var attack = player.attackController;
            attack.shootPoints = new[]
            {
                Make("ShootPointLeft", model.transform, new Vector3(-0.5f, 1.5f, 0.5f)).transform,
                Make("ShootPointRight", model.transform, new Vector3(0.5f, 1.5f, 0.5f)).transform,
            };
            attack.freeNode = Make("BulletFreeNode", root.transform).transform;
            attack.attackFrequency = 0.3f;
            attack.velocity = 40f;
            attack.damage.sender = root;
            attack.mechaDamage.sender = root;
            // The counter's blow is the player's QTE attack (what a dizzy boss and a dash enemy take).
            player.counterController.args.sender = root;
            player.counterController.args.attackType = GenericAttackType.PlayerQTE;
            player.counterController.counterTargetSensor = Sensor(root.transform, "CounterTargetSensor", new Vector3(0f, 1f, 4f), "Enemy");
            player.counterController.counterPerfectTimeScale = SlowMotion(Make("CounterPerfectTimeScale", root.transform));
            player.counterController.counterTimeScale = SlowMotion(Make("CounterTimeScale", root.transform));
            player.counterController.multipleTouchTimeScale = SlowMotion(Make("MultipleTouchTimeScale", root.transform));
            player.perfectAttackController.timeController = SlowMotion(Make("PerfectAttackTimeScale", root.transform));
            player.boostController.attackBox = PlayerAttackBox(root.transform, "BoostAttackBox", GenericAttackType.PlayerBoost);
            player.boostController.gaintAttackBox = PlayerAttackBox(root.transform, "GaintAttackBox", GenericAttackType.PlayerBoost);
            player.boostController.accelerationAttackBox = PlayerAttackBox(root.transform, "AccelerationAttackBox", GenericAttackType.AccelerationAttack);
            player.availableTargets.attackSensor = Sensor(root.transform, "AttackSensor", new Vector3(0f, 1f, 6f), "Enemy");
            player.availableTargets.airAttackSensor = Sensor(root.transform, "AirAttackSensor", new Vector3(0f, 4f, 6f), "FlyingEnemy");
            player.attributeConfig.attackBoxs = new[] { player.rollingConfig.attackBox, player.impactConfig.attackBox, player.boostController.attackBox };
            player.attributeConfig.sliceAttackBox = player.availableTargets;
            player.attributeConfig.counterAttackBox = player.counterController;
            player.availableTargets.tutorialModeSliceTargetSensor = Sensor(root.transform, "TutorialSliceTargetSensor", new Vector3(0f, 1f, 6f), "Enemy");

            var fx = Make("Fx", root.transform).transform;
            foreach (FieldInfo f in typeof(PlayerController).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType == typeof(ParticleSystem))
                {
                    f.SetValue(player, Make(f.Name, fx).AddComponent<ParticleSystem>());
                }
            }
            player.engineFx = Make("engineFx", fx).transform;
            player.rollingConfig.slideFx = Make("slideFx", fx).AddComponent<ParticleSystem>();

            var move = player.moveConfig;
            move.spline = introChunk.centerLane.GetComponent<CurvySpline>();
            move.moveSpeed = 10f;
            move.boostMoveSpeed = BoostMoveSpeed;
            move.forwardAcceleration = 1f;
            move.gravitySpeed = -20f;
            move.impactSpeed = -30f;
            player.groundLayerMask = LayerMask.GetMask(GroundLayer);
            move.switchDuration = 0.25f;
            move.emotionConfig = new[] { new RandomAnimationConfig { animationTriggerName = "Emotion", probabilityWeight = 1f } };
            move.switchInputDetectTime = 0.2f;
            move.inputTTL = 0.3f;
            player.jumpConfig.jumpTime = 0.6f;
            player.jumpConfig.height = 2f;
            player.jumpConfig.upPercentage = 0.5f;
            player.speedRange = new Vector2(10f, 20f);
            player.deadDuration = 1f;
            // The death by a missed counter lasts as long as the other deaths, the player falling as he does in DeadState.
            player.counterDeadConfig.duration = player.deadDuration;
            player.counterDeadConfig.downSpeed = move.gravitySpeed;
            player.reviveDuration = 1f;
            // The camera's turns (RotateCameraEffect) last the victory's and the death's wait, and half a second into a
            // counter; they keep the pivot's own pose (the camera's offset is its controller's).
            player.victoryCameraArgs.duration = player.victoryDuration;
            player.deadCameraArgs.duration = player.deadDuration;
            player.counterController.bossCounterArgs.duration = 0.5f;
            player.counterController.flyingCounterArgs.duration = 0.5f;
            return root;
        }

        // The models that CustomizationController loads from Resources carry the art: the Animator and
        // AnimatorStateController, a body Renderer, and (characters and mechas) the CharactorCustomer with its bullets;
        // the blank stand-in of each gets them here, as the model prefab held them.
        static void PrepareModels(CustomizationController customization)
        {
            var names = new List<string>();
            var bag = BagManager.Instance;
            if (bag != null && bag.CurrentCharacterItem != null)
            {
                names.Add("CharacterPrefabs/" + bag.CurrentCharacterItem.AssetName);
            }
            if (bag != null && bag.CurrentMechaItem != null)
            {
                names.Add("MechaPrefabs/" + bag.CurrentMechaItem.AssetName);
            }
            foreach (string name in Enum.GetNames(typeof(CustomizationController.CharacterName)))
            {
                names.Add("CharacterPrefabs/" + name);
            }
            var bullet = BulletPrefab("Bullets/NormalBullet");
            var mechaBullet = BulletPrefab("Bullets/MechaBullet");
            var missile = BulletPrefab("Bullets/Missile");
            foreach (string path in names)
            {
                var model = Model(path);
                var customer = model.GetComponent<CharactorCustomer>() ?? model.AddComponent<CharactorCustomer>();
                customer.normalBullet = bullet;
                customer.mechaBullet = mechaBullet;
                customer.missile = missile;
            }
            if (bag != null && bag.CurrentPetItem != null)
            {
                Model("PetPrefabs/" + bag.CurrentPetItem.AssetName);
            }
        }

        // The active skills of the equipped character and mecha, loaded from Resources/Skill/<SkillType> by
        // SkillManager: each blank template gets the skill class that the skill's name stands for.
        static readonly Dictionary<Gravity.IxvoVia.SkillType, Type> SkillClasses = new Dictionary<Gravity.IxvoVia.SkillType, Type>
        {
            { Gravity.IxvoVia.SkillType.RedDragonSkill, typeof(FurySkill) },
            { Gravity.IxvoVia.SkillType.GoldDragonSkill, typeof(ShootAttackSkill) },
            { Gravity.IxvoVia.SkillType.EarthDragonSkill, typeof(RocketTubeSkill) },
            { Gravity.IxvoVia.SkillType.WaterDragonSkill, typeof(BeamSkill) },
            { Gravity.IxvoVia.SkillType.LightDragonSkill, typeof(ContinousAttackSkill) },
        };

        static void PrepareSkills()
        {
            var bag = BagManager.Instance;
            if (bag == null || bag.SkillOwnerList == null)
            {
                return;
            }
            foreach (var owner in bag.SkillOwnerList)
            {
                if (owner == null || owner.ActiveSkill == null)
                {
                    continue;
                }
                Type type;
                var name = owner.ActiveSkill.ActiveSkillEffectName;
                if (!SkillClasses.TryGetValue(name, out type))
                {
                    type = typeof(BoostCharacterSkill);
                }
                var prefab = Resources.Load<GameObject>("Skill/" + name);
                if (prefab.GetComponent<BaseSkill>() == null)
                {
                    Parts(prefab.AddComponent(type), "Enemy", "FlyingEnemy");
                }
            }
        }

        // A model template from Resources with its Animator, AnimatorStateController and a body Renderer.
        static GameObject Model(string path)
        {
            var model = Resources.Load<GameObject>(path);
            Resources.Load<Animator>(path);
            Resources.Load<AnimatorStateController>(path);
            if (model.GetComponentInChildren<Renderer>(true) == null)
            {
                var body = new GameObject("Body");
                body.transform.SetParent(model.transform, false);
                body.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            }
            return model;
        }

        static GameObject BulletPrefab(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            if (prefab.GetComponent<Bullet>() == null)
            {
                prefab.AddComponent<Bullet>().targetTags = new[] { "Enemy", "FlyingEnemy" };
                var sphere = prefab.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 0.3f;
            }
            return prefab;
        }

        // One of the player's attack boxes: a kinematic trigger box that hurts what carries the enemy tags.
        static AttackBox PlayerAttackBox(Transform parent, string name)
        {
            var go = Make(name, parent, new Vector3(0f, 1f, 1f));
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(LaneWidth, 2f, 2f);
            var attack = Add<AttackBox>(go);
            attack.targetTags = new[] { "Enemy", "FlyingEnemy" };
            return attack;
        }

        // The player's own attack boxes: their blows come from the player, as the kind of attack each stands for
        // (the slide, the impact, the boost and the giant's smash, the acceleration zone's dash).
        static AttackBox PlayerAttackBox(Transform parent, string name, GenericAttackType attackType)
        {
            var attack = PlayerAttackBox(parent, name);
            attack.damage.sender = parent.gameObject;
            attack.damage.attackType = attackType;
            return attack;
        }

        // A sensor: a kinematic trigger box whose SensorEnterHandler hands the engine's trigger calls to the
        // SensorController, which keeps those of the target tags.
        static SensorController Sensor(Transform parent, string name, Vector3 localPosition, params string[] targetTags)
        {
            var go = Make(name, parent, localPosition);
            var body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(1f, 1f, 1f);
            var sensor = Add<SensorController>(go);
            sensor.targetTags = targetTags;
            Add<SensorEnterHandler>(go);
            return sensor;
        }

        // A TimeScaleController that slows the game to a fifth and back to normal over half a second.
        static TimeScaleController SlowMotion(GameObject go)
        {
            var slow = Add<TimeScaleController>(go);
            // Its [SerializeField] duration, as the scene held it (the Duration setter needs the timer made in Start).
            typeof(TimeScaleController).GetField("duration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slow, 0.5f);
            slow.scaleCurve = AnimationCurve.Linear(0f, 0.2f, 1f, 1f);
            return slow;
        }

        static GameObject BuildTutorial()
        {
            var root = Make("TutorialManager");
            Add<TutorialManager>(root);
            return root;
        }

        // ---- the physics engine's part: trigger callbacks ----

        // Collider a enters trigger b (or b enters a): each side's scripts get OnTriggerEnter with the other
        // collider, on the collider's object and on its rigidbody's object, as the physics engine sends them.
        public static void Touch(Collider a, Collider b)
        {
            Send("OnTriggerEnter", a, b);
        }

        // The two colliders part: OnTriggerExit on both sides.
        public static void Leave(Collider a, Collider b)
        {
            Send("OnTriggerExit", a, b);
        }

        static void Send(string message, Collider a, Collider b)
        {
            if (a == null || b == null || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            Deliver(message, a, b);
            Deliver(message, b, a);
        }

        static void Deliver(string message, Collider receiver, Collider other)
        {
            receiver.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject)
            {
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- the touch screen's part: swipes and taps as TouchInput reports them ----

        public static void Swipe(TouchInput.SwipeDirection direction)
        {
            Raise("OnSwipe", direction);
        }

        public static void Tap()
        {
            Raise("OnSingleTap");
        }

        public static void DoubleTap()
        {
            Raise("OnDoubleTap");
        }

        static void Raise(string eventName, params object[] args)
        {
            var touch = UnityEngine.Object.FindObjectOfType<TouchInput>();
            if (touch == null || !touch.AcceptInput)
            {
                return;
            }
            FieldInfo field = typeof(TouchInput).GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
            var handler = field == null ? null : field.GetValue(touch) as Delegate;
            if (handler != null)
            {
                handler.DynamicInvoke(args);
            }
        }
    }

    // The physics engine's trigger pass, once a frame after the scripts have moved things: each moving collider (one
    // with a rigidbody, or a CharacterController) and each other collider, one of them a trigger, whose world bounds
    // meet get OnTriggerEnter on the frame they start to meet and OnTriggerExit on the frame they part.
    public class TriggerContacts : MonoBehaviour
    {
        readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        void LateUpdate()
        {
            var colliders = new List<Collider>();
            foreach (Collider c in FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                {
                    colliders.Add(c);
                }
            }
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in colliders)
            {
                Rigidbody body = mover.attachedRigidbody;
                if (body == null && !(mover is CharacterController))
                {
                    continue;
                }
                Bounds a = mover.bounds;
                foreach (Collider other in colliders)
                {
                    if (other == mover || (!mover.isTrigger && !other.isTrigger))
                    {
                        continue;
                    }
                    Rigidbody otherBody = other.attachedRigidbody;
                    if (otherBody != null && otherBody == body)
                    {
                        continue;
                    }
                    // A pair of two movers is met once, from the side of the lower instance id.
                    if ((otherBody != null || other is CharacterController) && other.GetInstanceID() < mover.GetInstanceID())
                    {
                        continue;
                    }
                    if (a.Intersects(other.bounds))
                    {
                        now.Add(new KeyValuePair<Collider, Collider>(mover, other));
                    }
                }
            }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair))
                {
                    LevelScene.Touch(pair.Key, pair.Value);
                }
            }
            foreach (var pair in touching)
            {
                if (!now.Contains(pair) && pair.Key && pair.Value)
                {
                    LevelScene.Leave(pair.Key, pair.Value);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
