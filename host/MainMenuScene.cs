// The "MainMenu" scene as the Unity project held it, built in code: the objects that the menu's code finds
// (FindObjectOfType, X.Instance, GetInstance) and the serialized field values that it reads.
//
// Layout, as the code implies it:
// - "Canvas" holds ScreenManager (+ ScreenManagerInitState) and one panel GameObject per screen state; ScreenManager
//   opens and closes them. The main menu's UI controller (MainMenuController) sits on MainMenuPanel.
// - The view models sit on "ViewModels", which stays active: they register their binding sources and their
//   ScreenStates enter/exit handlers in Start (ShopViewModel, RoleViewModel …) and TimeGachaboxViewModel drops its
//   GlobleEvent handlers in OnDisable, so they cannot sit on the panels that ScreenManager switches off in Awake
//   (a panel's Start would come after its first enter, and its handlers would go at its first close).
// - MessageBoxManager holds one child per message box name opened anywhere; PopManager's popItemObject carries every
//   BaseBundleViewModel, one per PackageCategoryFlag.
// Missing art (cameras, models, UI widgets) is a blank GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxvoVia.Host
{
    public static class MainMenuScene
    {
        public const string Name = "MainMenu";
        public const string StartState = "MainMenuPanel";

        // Screen states entered by name (ScreenManager.EnterMenu / RegisterStateEvent, ScreenStates constants);
        // each state shows the panel of the same name.
        public static readonly string[] PanelStates =
        {
            "MainMenuPanel", "ShopPanel", "RolePanel", "WeaponPanel", "PetPanel", "MissionPanel", "GameStoryPanel",
            "VIPPanel", "LuckDrawPanel", "TimerDropsPanel", "EndlessPanel", "ImprintPanel", "RankPanel",
        };

        // Message boxes opened by name anywhere on the menu's path (MessageBoxManager.Open, ScreenStates constants).
        public static readonly string[] MessageBoxes =
        {
            "MechaEvolutionMessageBox", "MechaRunesMessageBox", "StoryModeBeginMessageBox", "StarDropsMessageBox",
            "SettingMessageBox", "SignMessageBox", "TimeGachaboxMessageBox", "PetGachaboxMessageBox",
            "CollectFragmentMessagebox", "CurrencyMessagebox", "CollectRewardMessagebox", "PlayerInfoMessageBox",
            "PlayerChangeNameMessageBox", "SkillPreviewMessageBox", "MailBoxMessageBox", "MailInfoMessageBox",
            "RuleMessageBox", "GeneralRewardMessagebox", "ItemInfoMessageBox", "GeneralTextMessagebox",
            "NetworkMessageBox", "LadderToEndlessMessageBox", "LadderUpMessageBox", "AboutUsMessageBox",
            "FeedbackMessageBox", "ExchangeCodeMessageBox", "GameExitMessagebox", "MaskMessageBox",
            "UnlockLevelMessageBox", "NoticeboardMessageBox",
        };

        // The gift-bundle boxes: the view model's class name, its box and its PackageCategoryFlag (by name).
        // Box names are the ScreenStates constants; those that ScreenStates does not name follow their pattern.
        public static readonly string[,] Bundles =
        {
            { "ActorBundleViewModel", "ActorBundleMessagebox", "ActorBundle" },
            { "AllCharacterBundleViewModel", "AllDragonMessagebox", "AllCharacterBundle" },
            { "BenefitsBundleViewModel", "BenefitsBundleMessagebox", "BenefitsBundle" },
            { "BigDiamondBundleViewModel", "BigDiamondBundleMessagebox", "BigDiamondBundle" },
            { "CabenetMechaViewModel", "CabenetMechaMessagebox", "CabenetMechaBundle" },
            { "ClearLevelBundleViewModel", "ClearLevelBundleMessagebox", "ClearLevelBundle" },
            { "ClearLevelRewardBundleViewModel", "ClearLevelRewardBundleMessagebox", "ClearLevelRewardBundle" },
            { "ClearLevelViewModel", "ClearLevelMessagebox", "ClearLevelReward" },
            { "CoinBundleViewModel", "CoinBundleMessagebox", "CoinBundle" },
            { "GiardaMechaViewModel", "GiardaMechaMessagebox", "GiardaMechaBundle" },
            { "HHClearLevelBundleViewModel", "HHClearLevelBundleMessagebox", "HHClearLevelBundle" },
            { "HugeDiamondBundleViewModel", "HugeDiamondBundleMessagebox", "HugeDiamondBundle" },
            { "ImprintBundleViewModel", "ImprintBundleMessagebox", "ImprintBundle" },
            { "KaweiliMechaViewModel", "KaweiliMechaMessagebox", "KaweiliMechaBundle" },
            { "MaxClearLevelBundleViewModel", "MaxClearLevelBundleMessagebox", "MaxClearLevelBundle" },
            { "NewPlayerBundleViewModel", "NewPlayerBundleMessagebox", "NewPlayerBundle" },
            { "PetBundleViewModel", "PetBundleMessagebox", "PetBundle" },
            { "PetsBundleViewModel", "SPetBundleMessagebox", "SPetBundle" },
            { "RayGuManMechaViewModel", "RayGuManMechaMessagebox", "RayGuManMechaBundle" },
            { "SammyMechaViewModel", "SammyMechaMessagebox", "SammyMechaBundle" },
            { "SmallDiamondBundleViewModel", "SmallDiamondBundleMessagebox", "LitteDiamondBundle" },
            { "SorieMechaViewModel", "SorieMechaMessagebox", "SorieMechaBundle" },
            { "VIPBundleViewModel", "VIPBundleMessagebox", "VIPBundle" },
            { "WeaponBundleViewModel", "WeaponBundleMessagebox", "WeaponBundle" },
        };

        // The view models under "ViewModels", one GameObject each, named after the class (looked up by that name).
        public static readonly string[] ViewModels =
        {
            "MainMenuViewModel", "PlayerViewModel", "ShopViewModel", "QuickPaymentViewModel", "RoleViewModel",
            "MechaViewModel", "MechaEvolveViewModel", "MechaRunesViewModel", "ChoosePetViewModel", "LuckDrawViewModel",
            "TimeGachaboxViewModel", "TimerDropsViewModel", "MissionViewModel", "VIPViewModel", "SignInViewModel",
            "MailBoxViewModel", "NoticeboardViewModel", "GameBagViewModel", "ImprintViewModel", "GrothUpViewModel",
            "LevelNodeViewModel", "GameStoryViewModel", "StarTreasureViewModel", "UnlockLevelViewModel",
            "LevelBeginViewModel", "EndlessModelViewModel", "LadderViewModel", "LadderGroupUpViewModel",
            "CollectFragmentViewModel", "CollectRewardViewModel", "RuleViewModel", "GeneralRewardPopViewModel",
            "ItemInfoViewModel", "ToastViewModel", "GameSettingViewModel", "FeedbackViewModel", "ExchangeCodeViewModel",
            "ChangeNameViewModel", "PlayerChangeAvaterViewModel", "PlayerDetailInfoViewModel", "FriendViewModel",
            "InviteViewModel", "AdvertisementViewModel",
        };

        // Scene roots in the order they wake.
        static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// The order matters. The message boxes exist before PopManager and the two box builders
        /// look them up. The view models exist before InstanceManager finds them by name. The
        /// Canvas is built before the tutorial binders search roots for it.
        /// </summary>
        public static void Build()
        {
            // Cleared on entry as well as on exit, so roots left by an earlier Build are never
            // activated again.
            roots.Clear();
            var boxes = BuildMessageBoxes();
            BuildRedPoints();
            BuildServices();
            BuildMenuModels();
            BuildModelPrefabs();
            var viewModels = BuildViewModels();
            BuildInstanceManager(viewModels);
            // PopManager takes the MessageBoxManager's transform, so BuildMessageBoxes has to have
            // run first.
            Scenes.PopManager(Make("PopManager"), boxes.transform, false);
            BuildPackageController();
            BuildSettingBox(boxes);
            BuildCollectRewardBox(boxes);
            BuildScreens();
            BuildTutorialBinders(boxes);
            // Every object made through Make is in roots by now. They are handed over in creation
            // order, which is the wake order the roots list records.
            Scenes.Activate(roots);
            // Dropped afterwards so the static list holds no scene objects between builds.
            roots.Clear();
        }

        static GameObject Make(string name, Transform parent = null)
        {
            // Every object goes through Scenes.Make with roots, the list that Build later hands to
            // Scenes.Activate.
            return Scenes.Make(name, parent, roots);
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            // A new child named `name` with a fresh T on it; the caller gets the component, not
            // the GameObject.
            return Make(name, parent.transform).AddComponent<T>();
        }

        // MessageBoxManager: a child per box; the manager closes them in Awake.
        static GameObject BuildMessageBoxes()
        {
            var boxes = Make("MessageBoxManager");
            boxes.AddComponent<MessageBoxManager>();
            foreach (var name in MessageBoxes)
            {
                // The child names must be the exact names the menu code opens, since boxes are
                // found by name.
                Make(name, boxes.transform);
            }
            return boxes;
        }

        // RedPointManager: which items light which red points, and how the points pass up (item → tab → icon).
        static void BuildRedPoints()
        {
            var go = Make("RedPointManager");
            var manager = go.AddComponent<RedPointManager>();
            // Each entry lists the observer nodes that a red-point category lights.
            manager.itemArray = new[]
            {
                RedItem(BaseNodeType.DailyMissionItem, ObserverType.DailyMissionTab),
                RedItem(BaseNodeType.ActivityScoreItem, ObserverType.DailyMissionTab),
                RedItem(BaseNodeType.AchievementMissionItem, ObserverType.AchievementMissionTab),
                RedItem(BaseNodeType.DailyRewardItem, ObserverType.DailyRewardIcon),
                RedItem(BaseNodeType.VIPDailyReward, ObserverType.VIPIcon),
                RedItem(BaseNodeType.ImprintUpgrade, ObserverType.ImprintTab),
                RedItem(BaseNodeType.TimeGachaboxItem, ObserverType.TimeGachaboxIcon),
                RedItem(BaseNodeType.LadderMission, ObserverType.EndlessRankIcon),
                RedItem(BaseNodeType.StoryLevelTreasureA, ObserverType.StoryLevelTreasureA),
                RedItem(BaseNodeType.StoryLevelTreasureB, ObserverType.StoryLevelTreasureB),
                RedItem(BaseNodeType.StoryLevelTreasureC, ObserverType.StoryLevelTreasureC),
                RedItem(BaseNodeType.AdvancePetLottery, ObserverType.PetLotteryIcon),
                RedItem(BaseNodeType.NormalPetLottery, ObserverType.PetLotteryIcon),
                RedItem(BaseNodeType.EvolutionItem, ObserverType.EvolutionIcon),
                RedItem(BaseNodeType.RuneItem, ObserverType.RuneIcon),
                RedItem(BaseNodeType.MailItem, ObserverType.MailIcon),
            };
            // Each observer lists the nodes it passes its light on to; one with no next node is a
            // top icon. For example, DailyMissionItem lights DailyMissionTab, which lights
            // MissionIcon.
            manager.observerArray = new[]
            {
                Observer(ObserverType.DailyMissionTab, ObserverType.MissionIcon),
                Observer(ObserverType.AchievementMissionTab, ObserverType.MissionIcon),
                Observer(ObserverType.MissionIcon),
                Observer(ObserverType.DailyRewardIcon),
                Observer(ObserverType.VIPIcon),
                Observer(ObserverType.ImprintTab, ObserverType.ImprintIcon),
                Observer(ObserverType.ImprintIcon),
                Observer(ObserverType.TimeGachaboxIcon),
                Observer(ObserverType.EndlessRankIcon, ObserverType.EndlessIcon),
                Observer(ObserverType.EndlessIcon),
                Observer(ObserverType.StoryLevelTreasureA, ObserverType.StoryLevelTabA),
                Observer(ObserverType.StoryLevelTreasureB, ObserverType.StoryLevelTabB),
                Observer(ObserverType.StoryLevelTreasureC, ObserverType.StoryLevelTabC),
                Observer(ObserverType.StoryLevelTabA, ObserverType.StoryLevelIcon),
                Observer(ObserverType.StoryLevelTabB, ObserverType.StoryLevelIcon),
                Observer(ObserverType.StoryLevelTabC, ObserverType.StoryLevelIcon),
                Observer(ObserverType.StoryLevelIcon),
                Observer(ObserverType.PetLotteryIcon, ObserverType.PetIcon),
                Observer(ObserverType.PetIcon),
                Observer(ObserverType.EvolutionIcon, ObserverType.MechaIcon),
                Observer(ObserverType.RuneIcon, ObserverType.MechaIcon),
                Observer(ObserverType.MechaIcon),
                Observer(ObserverType.RoleIcon),
                Observer(ObserverType.MailIcon),
            };
        }

        static RedPointManager.RedNodeItem RedItem(BaseNodeType category, params ObserverType[] observers)
        {
            return new RedPointManager.RedNodeItem { category = category, observerNodes = observers };
        }

        static RedPointManager.RedNodeObserverItem Observer(ObserverType observer, params ObserverType[] next)
        {
            return new RedPointManager.RedNodeObserverItem { observer = observer, nextNodeItems = next };
        }

        static void BuildServices()
        {
            // ServiceProviderManager and SDKManager stay from the startup scene's GameSystem.
            // GameAudioManager: an AudioSource child per AudioName (its Awake reads each child's AudioSource);
            // baseAudioPrefab is instantiated for overlapping sounds.
            var audio = Make("GameAudioManager");
            var audioManager = audio.AddComponent<GameAudioManager>();
            foreach (AudioName name in Enum.GetValues(typeof(AudioName)))
            {
                // The child is named by the enum value's ToString, e.g. a value named Click gives
                // a child "Click".
                Child<AudioSource>(audio, name.ToString());
            }
            // A root of its own, used only as baseAudioPrefab.
            var baseAudio = Make("BaseAudio");
            baseAudio.AddComponent<AudioSource>();
            audioManager.baseAudioPrefab = baseAudio;
            // The menu's background music, its own object (a child would be taken for a sound effect).
            audioManager.loopBgm = Make("LoopBgm").AddComponent<AudioSource>();

        }

        static void BuildMenuModels()
        {
            // The 3D menu's model groups, by the names the code activates and loads into.
            var models = Make("GameMainMenuModelManager");
            var modelManager = models.AddComponent<GameMainMenuModelManager>();
            modelManager.mainMenuModels = new List<GameMainMenuModelManager.ModelItem>();
            string[] groups =
            {
                GameMainMenuModelManager.LotteryBoxs, GameMainMenuModelManager.PetModelPoint,
                GameMainMenuModelManager.AwardModelPoint, GameMainMenuModelManager.PokerCardPoint,
                GameMainMenuModelManager.GetModelRewardModelPoint, GameMainMenuModelManager.PetLotteryShopPoint,
                GameMainMenuModelManager.PetLotteryEggPoint, GameMainMenuModelManager.OpenAdvancedPetLotteryEgg,
                GameMainMenuModelManager.OpenNormalPetLotteryEgg, GameMainMenuModelManager.GetWeaponModelRewardModelPoint,
                GameMainMenuModelManager.GetWeaponModelRewardModelPoint_Other, GameMainMenuModelManager.FirstPayPetPointString,
                GameMainMenuModelManager.StoryModelRolePointString, GameMainMenuModelManager.CollectPetModelPointString,
                GameMainMenuModelManager.RolePayPointString, GameMainMenuModelManager.CharacterModel,
                GameMainMenuModelManager.MechaModel, GameMainMenuModelManager.MainMenuScene,
                GameMainMenuModelManager.RoleScene, GameMainMenuModelManager.MechaScene,
                GameMainMenuModelManager.NormalTimeGachabox, GameMainMenuModelManager.MiddleTimeGachabox,
                GameMainMenuModelManager.AdvanceTimeGachabox, GameMainMenuModelManager.NormalPetGachabox,
                GameMainMenuModelManager.AdvancePetGachabox, GameMainMenuModelManager.NormalPetIdle,
                GameMainMenuModelManager.AdvancePetIdle, GameMainMenuModelManager.TimeGacbaboxIdle,
                GameMainMenuModelManager.NormalTimeGachaboxIdleGroup, GameMainMenuModelManager.NewCharacterModel,
                GameMainMenuModelManager.NewPetModel, GameMainMenuModelManager.PreviewRoleModel,
                GameMainMenuModelManager.MechaShadow,
            };
            foreach (var group in groups)
            {
                // PetModelPoint and PetModel are the same name ("PetModel"): one group.
                if (modelManager.mainMenuModels.Exists(m => m.name == group))
                {
                    continue;
                }
                // Each group gets an empty model list and a root child under the model manager
                // that carries the group's name.
                modelManager.mainMenuModels.Add(new GameMainMenuModelManager.ModelItem
                {
                    name = group,
                    root = Make(group, models.transform),
                    models = new List<GameObject>(),
                });
            }

            // The menu's cameras, one group each; only the main menu's is on at the start.
            var cameras = Make("MainMenuCameraGroupManager");
            var cameraManager = cameras.AddComponent<MainMenuCameraGroupManager>();
            string[] cameraGroups =
            {
                MainMenuCameraGroupManager.PlayerDetailInfoString, MainMenuCameraGroupManager.RoomCameraString,
                MainMenuCameraGroupManager.GetGoodsShowString, MainMenuCameraGroupManager.FirstPayPetCameraString,
                MainMenuCameraGroupManager.PockerCameraString, MainMenuCameraGroupManager.LotteryTreasureCameraString,
                MainMenuCameraGroupManager.StoryModelRoleCameraString, MainMenuCameraGroupManager.LotteryTreasureOpenCameraString,
                MainMenuCameraGroupManager.LotteryPetCameratring, MainMenuCameraGroupManager.EndlessBoxCamera,
                MainMenuCameraGroupManager.MechaEvolveCamera, MainMenuCameraGroupManager.MainMenuCharacter,
                MainMenuCameraGroupManager.CharacterPanel, MainMenuCameraGroupManager.MechaPanel,
                MainMenuCameraGroupManager.TimeGachaboxCamera, MainMenuCameraGroupManager.GachaboxIdleCamera,
                MainMenuCameraGroupManager.RolePanel,
            };
            var cameraItems = new List<MainMenuCameraGroupManager.CameraGroupItem>();
            foreach (var group in cameraGroups)
            {
                cameraItems.Add(new MainMenuCameraGroupManager.CameraGroupItem
                {
                    groupName = group,
                    initEnable = group == MainMenuCameraGroupManager.MainMenuCharacter,
                    camera = Child<Camera>(cameras, group),
                });
            }
            cameraManager.cameraGroup = cameraItems.ToArray();

            // The character, mecha and pet models of the menu: the points they are placed at.
            var custom = Make("CharacterCustomManager");
            var customManager = custom.AddComponent<CharacterCustomManager>();
            customManager.modelOriginalPoint = Make("ModelOriginalPoint", custom.transform).transform;
            customManager.mechaModelOriginalPoint = Make("MechaModelOriginalPoint", custom.transform).transform;
            customManager.rolePreviewPoint = Make("RolePreviewPoint", custom.transform).transform;

            // The skill preview stage (SkillPreviewController): the previewed model's and skill's points, three preview
            // enemies ahead, its camera (off until a preview), two shoot points, a bullet, a preview per character and
            // mecha asset and per active skill; the fx pool that it creates hit and death fx from; the preview models
            // and skill templates (Resources/SkillPreview/...) carry their Animator. An enemy is what the bullet hits
            // (tagged Enemy, its box on a kinematic body, met by the physics engine's trigger pass) and shows its HP on its bar.
            var preview = Make("SkillPreviewController");
            var previewer = preview.AddComponent<SkillPreviewController>();
            previewer.modelPoint = Make("ModelPoint", preview.transform).transform;
            previewer.skillPoint = Make("SkillPoint", preview.transform).transform;
            previewer.previewCamera = Make("PreviewCamera", preview.transform);
            previewer.previewCamera.AddComponent<Camera>();
            previewer.previewCamera.SetActive(false);
            previewer.freeNode = Make("FreeNode", preview.transform).transform;
            previewer.shootPoints = new[] { Make("ShootPointLeft", preview.transform).transform, Make("ShootPointRight", preview.transform).transform };
            // Every preview enemy's HP bar counts from this maximum.
            previewer.maxHP = 10f;
            var enemyPoints = new List<Transform>();
            var previewEnemies = new List<PreviewEnemy>();
            for (int i = 0; i < 3; i++)
            {
                var enemy = Make("PreviewEnemy" + i, preview.transform);
                // With i = 0, 1, 2 the enemies stand at x = -2.5, 0 and 2.5, all 10 units ahead on
                // z.
                enemy.transform.localPosition = new Vector3((i - 1) * 2.5f, 0f, 10f);
                enemy.AddComponent<Animator>();
                // Must equal the bullet's targetTags entry below, or the bullet does not treat the
                // enemy as a target.
                enemy.tag = "Enemy";
                // Unity reports trigger contacts only when one of the two colliders has a
                // Rigidbody, and the bullet has none. Kinematic keeps gravity and hits from moving
                // the enemy.
                enemy.AddComponent<Rigidbody>().isKinematic = true;
                var box = enemy.AddComponent<BoxCollider>();
                // The box spans from the enemy's feet at y = 0 up to y = 2.
                box.center = new Vector3(0f, 1f, 0f);
                box.size = new Vector3(1f, 2f, 1f);
                var enemyInfo = enemy.AddComponent<PreviewEnemy>();
                enemyInfo.enemyInfo = Make("EnemyInfo", enemy.transform).AddComponent<EnemyInfoItem>();
                enemyInfo.enemyInfo.fillImage = Make("Fill", enemyInfo.enemyInfo.transform).AddComponent<SlicedMesh>();
                enemyPoints.Add(enemy.transform);
                previewEnemies.Add(enemyInfo);
            }
            previewer.enemyPoint = enemyPoints.ToArray();
            previewer.previewEnemys = previewEnemies.ToArray();
            var bullet = Make("PreviewBullet", preview.transform);
            bullet.AddComponent<Bullet>().targetTags = new[] { "Enemy" };
            bullet.AddComponent<SphereCollider>().isTrigger = true;
            // Inactive because it serves only as the template that every preview config shares.
            bullet.SetActive(false);
            var configs = new List<SkillPreviewController.SkillPreviewConfig>();
            var gameData = Gravity.IxvoVia.GameDataSet.Instance;
            var names = new List<string>();
            foreach (var character in gameData.characterItemDataDictionary.Values)
            {
                names.Add(character.AssetName);
                // Resources.Load hands back the prefab asset, so the Animator is added to the
                // prefab that later previews instantiate.
                Resources.Load<GameObject>("SkillPreview/Character/" + character.AssetName).AddComponent<Animator>();
            }
            foreach (var mecha in gameData.MechaItemDataDictionary.Values)
            {
                names.Add(mecha.AssetName);
                Resources.Load<GameObject>("SkillPreview/Mecha/" + mecha.AssetName).AddComponent<Animator>();
            }
            foreach (Gravity.IxvoVia.SkillType skill in Enum.GetValues(typeof(Gravity.IxvoVia.SkillType)))
            {
                names.Add(skill.ToString());
                Resources.Load<GameObject>("SkillPreview/Skill/" + skill).AddComponent<ParticleSystem>();
            }
            // Names come in this order: characters, then mechas, then skills. Every one gets the
            // same timings and the same bullet.
            foreach (var name in names)
            {
                configs.Add(new SkillPreviewController.SkillPreviewConfig { skillName = name, prepareDuration = 0.5f, skillDuration = 1.5f, damagePoint = 0.5f, bulletPrefab = bullet, initVelocity = 30f });
            }
            previewer.previewConfigs = configs.ToArray();
            var fxPool = Make("ParticlePool");
            var particlePool = fxPool.AddComponent<ParticlePool>();
            // The pool sits on the same object as ParticlePool.
            particlePool.fxPool = fxPool.AddComponent<ObjectPool>();
            // It logs each fx it creates: the preview's hits and deaths show in the console.
            particlePool.enableDebug = true;
            // The fx where a preview enemy is hit and where it dies (blank particle systems), listed in the fx pool.
            previewer.hurtFx = Make("HurtFx", preview.transform);
            previewer.enemyDeadFx = Make("EnemyDeadFx", preview.transform);
            foreach (var fx in new[] { previewer.hurtFx, previewer.enemyDeadFx })
            {
                fx.AddComponent<ParticleSystem>();
                // Switched off before registering, so the fx templates never play in the scene
                // themselves.
                fx.SetActive(false);
                particlePool.fxPool.RegisterPrefab(fx, 3, true);
            }
            Make("TriggerContacts").AddComponent<TriggerContacts>();
        }

        // The menu's character and pet model prefabs (Resources/MainMenuPrefabs/...): each carries its Animator and the
        // AutoAnimate that CharacterCustomManager drives; the art itself is missing, so they are otherwise blank.
        static void BuildModelPrefabs()
        {
            var data = Gravity.IxvoVia.GameDataSet.Instance;
            foreach (var character in data.characterItemDataDictionary.Values)
            {
                // The same path goes through both calls. ModelPrefab first ensures the Animator
                // and AutoAnimate, then CharacterPoints adds the pet and weapon points.
                ModelPrefab(CharacterCustomManager.rolePrefabPath + character.AssetName);
                CharacterPoints(CharacterCustomManager.rolePrefabPath + character.AssetName);
            }
            foreach (var pet in data.petItemDataDictionary.Values)
            {
                ModelPrefab(CharacterCustomManager.PetPrefabPath + pet.AssetName);
            }
        }

        static void ModelPrefab(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            // Resources.Load returns the same asset on every load, so a prefab met again must not
            // get a second component.
            if (prefab.GetComponent<Animator>() == null)
            {
                prefab.AddComponent<Animator>();
            }
            if (prefab.GetComponent<AutoAnimate>() == null)
            {
                prefab.AddComponent<AutoAnimate>();
            }
        }

        // A character model carries its CharactorCustomer, whose petPoint holds the equipped pet
        // (CharacterCustomManager.SetPetParent) and weaponPoint the weapon.
        static void CharacterPoints(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            var customer = prefab.GetComponent<CharactorCustomer>();
            if (customer == null)
            {
                customer = prefab.AddComponent<CharactorCustomer>();
            }
            // Only filled in when unset, so a point the prefab already holds is kept.
            if (customer.petPoint == null)
            {
                var point = new GameObject("PetPoint");
                // Passing false keeps the point's local position at zero on the prefab's root.
                point.transform.SetParent(prefab.transform, false);
                customer.petPoint = point.transform;
            }
            if (customer.weaponPoint == null)
            {
                var point = new GameObject("WeaponPoint");
                point.transform.SetParent(prefab.transform, false);
                customer.weaponPoint = point.transform;
            }
        }

        static GameObject BuildViewModels()
        {
            var holder = Make("ViewModels");
            var t = holder.transform;
            // Every GameObject name here must equal its class name, because ViewModel<T> finds it
            // by typeof(T).Name.
            Make("MainMenuViewModel", t).AddComponent<MainMenuViewModel>();
            Make("PlayerViewModel", t).AddComponent<PlayerViewModel>();
            Make("ShopViewModel", t).AddComponent<ShopViewModel>();
            Make("QuickPaymentViewModel", t).AddComponent<QuickPaymentViewModel>();
            Make("RoleViewModel", t).AddComponent<RoleViewModel>();
            Make("MechaViewModel", t).AddComponent<MechaViewModel>();
            Make("MechaEvolveViewModel", t).AddComponent<MechaEvolveViewModel>();
            Make("MechaRunesViewModel", t).AddComponent<MechaRunesViewModel>();
            Make("ChoosePetViewModel", t).AddComponent<ChoosePetViewModel>();
            Make("LuckDrawViewModel", t).AddComponent<LuckDrawViewModel>();
            Make("TimeGachaboxViewModel", t).AddComponent<TimeGachaboxViewModel>();
            Make("TimerDropsViewModel", t).AddComponent<TimerDropsViewModel>();
            Make("MissionViewModel", t).AddComponent<MissionViewModel>();
            Make("VIPViewModel", t).AddComponent<VIPViewModel>();
            Make("SignInViewModel", t).AddComponent<SignInViewModel>();
            Make("MailBoxViewModel", t).AddComponent<MailBoxViewModel>();
            Make("NoticeboardViewModel", t).AddComponent<NoticeboardViewModel>();
            Make("GameBagViewModel", t).AddComponent<GameBagViewModel>();
            Make("ImprintViewModel", t).AddComponent<ImprintViewModel>();
            Make("GrothUpViewModel", t).AddComponent<GrothUpViewModel>();
            Make("LevelNodeViewModel", t).AddComponent<LevelNodeViewModel>();
            Make("GameStoryViewModel", t).AddComponent<GameStoryViewModel>();
            Make("StarTreasureViewModel", t).AddComponent<StarTreasureViewModel>();
            Make("UnlockLevelViewModel", t).AddComponent<UnlockLevelViewModel>();
            Make("LevelBeginViewModel", t).AddComponent<LevelBeginViewModel>();
            Make("EndlessModelViewModel", t).AddComponent<EndlessModelViewModel>();
            Make("LadderViewModel", t).AddComponent<LadderViewModel>();
            Make("LadderGroupUpViewModel", t).AddComponent<LadderGroupUpViewModel>();
            Make("CollectFragmentViewModel", t).AddComponent<CollectFragmentViewModel>();
            Make("CollectRewardViewModel", t).AddComponent<CollectRewardViewModel>();
            Make("RuleViewModel", t).AddComponent<RuleViewModel>();
            Make("GeneralRewardPopViewModel", t).AddComponent<GeneralRewardPopViewModel>();
            Make("ItemInfoViewModel", t).AddComponent<ItemInfoViewModel>();
            Make("ToastViewModel", t).AddComponent<ToastViewModel>();
            Make("GameSettingViewModel", t).AddComponent<GameSettingViewModel>();
            Make("FeedbackViewModel", t).AddComponent<FeedbackViewModel>();
            Make("ExchangeCodeViewModel", t).AddComponent<ExchangeCodeViewModel>();
            Make("ChangeNameViewModel", t).AddComponent<ChangeNameViewModel>();
            Make("PlayerChangeAvaterViewModel", t).AddComponent<PlayerChangeAvaterViewModel>();
            Make("PlayerDetailInfoViewModel", t).AddComponent<PlayerDetailInfoViewModel>();
            Make("FriendViewModel", t).AddComponent<FriendViewModel>();
            Make("InviteViewModel", t).AddComponent<InviteViewModel>();
            Make("AdvertisementViewModel", t).AddComponent<AdvertisementViewModel>();
            return holder;
        }

        static T ViewModel<T>(GameObject viewModels) where T : Component
        {
            // Find returns null for a missing name, and GetComponent then throws a
            // NullReferenceException.
            return viewModels.transform.Find(typeof(T).Name).GetComponent<T>();
        }

        static void BuildInstanceManager(GameObject viewModels)
        {
            var go = Make("InstanceManager");
            var instances = go.AddComponent<InstanceManager>();
            instances.shopViewModel = ViewModel<ShopViewModel>(viewModels);
            instances.mainMenu = ViewModel<MainMenuViewModel>(viewModels);
            instances.roleViewModel = ViewModel<RoleViewModel>(viewModels);
            instances.mechaViewModel = ViewModel<MechaViewModel>(viewModels);
            instances.levelNode = ViewModel<LevelNodeViewModel>(viewModels);
            instances.starTreasureViewModel = ViewModel<StarTreasureViewModel>(viewModels);
            instances.collectFragment = ViewModel<CollectFragmentViewModel>(viewModels);
            instances.collectReward = ViewModel<CollectRewardViewModel>(viewModels);
            instances.ruleViewModel = ViewModel<RuleViewModel>(viewModels);
            instances.generalReward = ViewModel<GeneralRewardPopViewModel>(viewModels);
            instances.itemInfoViewModel = ViewModel<ItemInfoViewModel>(viewModels);
            instances.toast = ViewModel<ToastViewModel>(viewModels);
            instances.ladderViewModel = ViewModel<LadderViewModel>(viewModels);
            // A blank child object; nothing on it handles events.
            instances.eventSystem = Make("EventSystem", go.transform);
        }

        // The benefits-bundle banner (source "PackageController"): its Awake finds the Text "Context" and, under it, "Desc".
        static void BuildPackageController()
        {
            var go = Make("PackageController");
            var context = Make("Context", go.transform);
            context.AddComponent<UnityEngine.UI.Text>();
            // Both children exist before the controller is added, so they are there whenever its
            // Awake runs.
            Make("Desc", context.transform).AddComponent<UnityEngine.UI.Text>();
            go.AddComponent<Assets.Scripts.UI.PackageController>();
        }

        // It sits on the settings box and finds its "OutGame" and "ExchangeCode" buttons in Awake.
        static void BuildSettingBox(GameObject boxes)
        {
            var box = boxes.transform.Find("SettingMessageBox").gameObject;
            Make("OutGame", box.transform);
            Make("ExchangeCode", box.transform);
            // Added after its two buttons exist, for the same reason.
            box.AddComponent<SettingController>();
        }

        // The collect-reward box lists CollectRewardViewModel.RewardItemList, a copy of its item template an item. An item's
        // icon opens the item's info box (PopItemController); on the item's FlyEvent its ViewFlyItemBinder flies an icon
        // to ItemFlyManager's collect target and then runs the item's FlyFinishCommand (the last item's closes the box).
        static void BuildCollectRewardBox(GameObject boxes)
        {
            var flyManager = Make("ItemFlyManager").AddComponent<ItemFlyManager>();
            // Flying icons are parented to the manager itself.
            flyManager.flyItemParent = flyManager.transform;
            flyManager.collectTarget = Make("CollectTarget", flyManager.transform).transform;
            // The target sits 5 units above the manager, so icons fly upward.
            flyManager.collectTarget.localPosition = new Vector3(0f, 5f, 0f);
            // The flying icon's prefab, under a root that never comes alive (Instantiate copies it, active).
            var flyIcon = Make("FlyIcon", Scenes.Make("Prefabs").transform).AddComponent<ViewFlyItem>();
            flyIcon.holdTime = 0.2f;
            flyIcon.isDestroy = true;

            var box = boxes.transform.Find("CollectRewardMessagebox").gameObject;
            // The box's DataContext is where the binders below resolve their paths.
            box.AddComponent<Gravity.DataBinding.DataContext>();
            var item = Make("RewardItem", box.transform);
            var root = item.AddComponent<RectTransform>();
            var pop = item.AddComponent<PopItemController>();
            pop.popButton = Child<UnityEngine.UI.Button>(item, "Icon");
            pop.rootTransform = root;
            var fly = item.AddComponent<ViewFlyItemBinder>();
            fly.sourcePath = "FlyEvent";
            fly.callbackPath = "FlyFinishCommand";
            fly.prefab = flyIcon.gameObject;
            fly.spawnNumberMin = 1;
            fly.spawnNumberMax = 2;
            fly.holdSpan = 0.1f;
            // targetType is not public, so it is set by reflection. If the field is renamed,
            // GetField returns null and this line throws.
            typeof(ViewFlyItemBinder).GetField("targetType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(fly, ItemFlyManager.TargetType.Collect);
            var list = box.AddComponent<Gravity.DataBinding.ContainerControlBinder>();
            list.sourcePath = "CollectRewardViewModel.RewardItemList";
            // The RewardItem child itself serves as the template that the list copies once per
            // reward.
            list.itemTemplate = item;
        }

        static void BuildScreens()
        {
            var canvas = Make("Canvas");
            var screens = Scenes.Screens(canvas, PanelStates);
            // Scenes.Screens has just made one panel per entry of PanelStates, so each Find here
            // returns a panel.
            BuildMainMenuController(canvas.transform.Find(StartState).gameObject);
            BuildActorController(canvas.transform.Find("RolePanel").gameObject);
            // Set before BuildWeaponPanel, which reads screens.weaponPanel.
            screens.weaponPanel = canvas.transform.Find("WeaponPanel").gameObject;
            BuildWeaponPanel(screens);
            // Reopens the menus recorded by the scene that sent the player back (GameDataManager.OpenMenuRecord).
            canvas.AddComponent<ScreenManagerInitState>();
        }

        // The menu tutorial's binders (TutorialItemBinder) on the widgets that the guide stages point at, one per stage
        // and step (TutorialGuideManagerIxvoVia's stage config, host/Scenes.cs). A button step's value is the view
        // model's click counter that the button's own command raises (ClickChallengeButton, LevelBeginButton …); a
        // level node's extra condition is its NodeId; a content step has no value. Each binder has its DataContext
        // (paths from the BindingManager) and the UI camera that the tutorial layer maps positions from.
        static void BuildTutorialBinders(GameObject boxes)
        {
            // Canvas is searched for in roots, so BuildScreens must have run earlier in Build.
            var canvas = roots.Find(r => r.name == "Canvas").transform;
            // The one UI camera that every binder and unlocker below is given.
            var uiCamera = Child<Camera>(canvas.gameObject, "UICamera");
            var mainMenu = canvas.Find("MainMenuPanel").gameObject;
            var story = canvas.Find("GameStoryPanel").gameObject;
            var role = canvas.Find("RolePanel").gameObject;
            var weapon = canvas.Find("WeaponPanel").gameObject;
            var levelBegin = boxes.transform.Find("StoryModeBeginMessageBox").gameObject;

            Binder(mainMenu, "Introduce", uiCamera, GuideStageType.ChallengeLevel1, GuideStepType.PlayIntroduce, null, true);
            Binder(mainMenu, "StoryNodeButton", uiCamera, GuideStageType.ChallengeLevel1, GuideStepType.ChallengeButton, "MainMenuViewModel.ClickChallengeButton");
            Binder(mainMenu, "StoryNodeButton2", uiCamera, GuideStageType.ChallengeLevel2, GuideStepType.ChallengeButton, "MainMenuViewModel.ClickChallengeButton");
            Binder(mainMenu, "RoleButton", uiCamera, GuideStageType.CharacterPanel, GuideStepType.CharacterButton, "MainMenuViewModel.ClickRoleButton");
            Binder(mainMenu, "ArmorButton", uiCamera, GuideStageType.MechaPanel, GuideStepType.MechaButton, "MainMenuViewModel.ClickMechaButton");
            // LevelNodeList[0] belongs to the first level node, so its NodeId is the stage's extra
            // condition.
            Binder(story, "LevelNode1", uiCamera, GuideStageType.ChallengeLevel1, GuideStepType.LevelNode, "GameStateManager.LevelNodeList[0].ClickNodeButton")
                .extraConditionPath = "GameStateManager.LevelNodeList[0].NodeId";
            Binder(story, "LevelNode2", uiCamera, GuideStageType.ChallengeLevel2, GuideStepType.LevelNode, "GameStateManager.LevelNodeList[1].ClickNodeButton")
                .extraConditionPath = "GameStateManager.LevelNodeList[1].NodeId";
            Binder(levelBegin, "StartButton", uiCamera, GuideStageType.ChallengeLevel1, GuideStepType.LevelNodePanel, "LevelBeginViewModel.LevelBeginButton");
            Binder(levelBegin, "StartButton2", uiCamera, GuideStageType.ChallengeLevel2, GuideStepType.LevelNodePanel, "LevelBeginViewModel.LevelBeginButton");
            Binder(role, "PreviewRole", uiCamera, GuideStageType.CharacterPanel, GuideStepType.PreviewRole, null, true);
            Binder(role, "UpgradeButton", uiCamera, GuideStageType.CharacterPanel, GuideStepType.LevelUpButton, "RoleViewModel.UpgradeButton");
            Binder(role, "BackButton", uiCamera, GuideStageType.CharacterPanel, GuideStepType.ExitCharacterPanel, "RoleViewModel.ExitButton");
            Binder(weapon, "PreviewMecha", uiCamera, GuideStageType.MechaPanel, GuideStepType.PreviewMecha, null, true);
            Binder(weapon, "UpgradeButton", uiCamera, GuideStageType.MechaPanel, GuideStepType.MechaUpgradeButton, "MechaViewModel.UpgradeButton");
            Binder(weapon, "BackButton", uiCamera, GuideStageType.MechaPanel, GuideStepType.ExitMechaPanel, "MechaViewModel.ExitButton");
            Unlocker(mainMenu, "Endless", uiCamera, ConditionTutorialStage.UnlockEndlessMode);
            Unlocker(mainMenu, "Pet", uiCamera, ConditionTutorialStage.UnlockPetAnimation);
        }

        // A system unlocker (SystemUnlocker) on the main menu's button of a system that unlocks with the story: the
        // button (EndlessCommand, PetCommand) shows once the system is unlocked, its locked twin (EndlessLockCommand,
        // PetLockCommand: a toast) until then. When the system has just unlocked, the unlock action shows the button
        // and saves the unlock on the server (the condition flag).
        static void Unlocker(GameObject parent, string name, Camera uiCamera, ConditionTutorialStage system)
        {
            var go = Make(name + "Unlocker", parent.transform);
            go.AddComponent<Gravity.DataBinding.DataContext>();
            var unlocker = go.AddComponent<SystemUnlocker>();
            unlocker.Condition = system;
            // The system both gates the targets and is the one that unlocks, so the same value
            // goes in both fields.
            unlocker.RelateSystem = system;
            unlocker.canvasCamera = uiCamera;
            // `EndlessButton` runs `MainMenuViewModel.EndlessCommand`, and `EndlessLockButton`
            // runs `MainMenuViewModel.EndlessLockCommand`.
            unlocker.trueTargets = new[] { CommandButton(name + "Button", go.transform) };
            unlocker.falseTargets = new[] { CommandButton(name + "LockButton", go.transform) };
            unlocker.actionList = new List<SystemUnlocker.ActionItem> { new SystemUnlocker.ActionItem { triggerPoint = 1f, enableTarget = true } };
        }

        // A main-menu button whose click runs the MainMenuViewModel command of its name (EndlessButton: EndlessCommand), as
        // the scene bound it.
        static GameObject CommandButton(string name, Transform parent)
        {
            var go = Make(name, parent);
            // Replace changes every "Button" in the name, not just the last one.
            var path = "MainMenuViewModel." + name.Replace("Button", "Command");
            go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(
                () => ((Gravity.DataBinding.ICommand)Gravity.DataBinding.PropertyPath.Resolve(Gravity.DataBinding.BindingManager.Instance, path)).Execute());
            return go;
        }

        internal static TutorialItemBinder Binder(GameObject parent, string name, Camera uiCamera, GuideStageType stage, GuideStepType step,
            string valuePath, bool onlyContent = false)
        {
            var go = Make(name, parent.transform);
            go.AddComponent<Gravity.DataBinding.DataContext>();
            var binder = go.AddComponent<TutorialItemBinder>();
            binder.stage = stage;
            binder.step = step;
            binder.valuePath = valuePath;
            binder.onlyContent = onlyContent;
            binder.canvasCamera = uiCamera;
            return binder;
        }

        // The main menu's switch and upsell buttons, found by name in MainMenuController.Awake.
        static void BuildMainMenuController(GameObject mainMenuPanel)
        {
            var t = mainMenuPanel.transform;
            Make("LeftPackage", t);
            var right = Make("RightPackage", t);
            foreach (MainMenuController.RightButton button in Enum.GetValues(typeof(MainMenuController.RightButton)))
            {
                // One plain child per RightButton value, named by the value's name; these get no
                // Button.
                Make(button.ToString(), right.transform);
            }
            var middle = Make("BottomMid", t);
            foreach (MainMenuController.MiddleButton button in Enum.GetValues(typeof(MainMenuController.MiddleButton)))
            {
                // Unlike the right-hand ones, the middle children carry a Button.
                Child<UnityEngine.UI.Button>(middle, button.ToString());
            }
            Child<UnityEngine.UI.Text>(middle, "Price");
            foreach (var name in new[] { "GoLeft", "GoRight", "StoryUnlockCharacter", "EndlessUnlockCharacter", "MechaLock", "MoreGame", "TimeBox" })
            {
                Make(name, t);
            }
            mainMenuPanel.AddComponent<MainMenuController>();
        }

        // The role panel's level-max offer (ActorController): its Awake finds "Body" and under it "Btn_UpgradeMax", whose
        // "Desc" shows the price.
        static void BuildActorController(GameObject rolePanel)
        {
            // Body is made first, then Btn_UpgradeMax under it, matching the path that Awake looks
            // up.
            var upgradeMax = Make("Btn_UpgradeMax", Make("Body", rolePanel.transform).transform);
            Child<UnityEngine.UI.Text>(upgradeMax, "Desc");
            rolePanel.AddComponent<ActorController>();
        }

        // The mecha panel's weapon list (WeaponController, on the panel that ScreenManager.weaponPanel names): under "Grid"
        // a WeaponItem per weapon kind at its lowest level (its "Select", "Equip", "Text" and "Icon"), the first one
        // selected; the binder with a blank model per kind; the details, whose widgets WeaponDetails finds by name (the
        // next level's attack on its own row, which hides at the maximum; the level-up button first in "ButtonGrid", its
        // click wired to UpGradeWeaponLevel); the enchanting panel (ScreenManager.enchantingControl), hidden until opened.
        static void BuildWeaponPanel(ScreenManager screens)
        {
            var weaponPanel = screens.weaponPanel;
            var t = weaponPanel.transform;
            var controller = weaponPanel.AddComponent<WeaponController>();
            controller.grid = Make("Grid", t).transform;
            controller.bingder = Make("WeaponBinder", t).AddComponent<WeaponBinder>();
            var kinds = new List<uint>();
            foreach (var weapon in ConfigLoader.Config.Weapon.Property)
            {
                // Only the first config entry of each ItemID makes an item. With ItemID 5 listed
                // at three levels, one "Weapon5" is made, set to its lowest level.
                if (kinds.Contains(weapon.ItemID))
                {
                    continue;
                }
                kinds.Add(weapon.ItemID);
                var item = Make("Weapon" + weapon.ItemID, controller.grid);
                Make("Select", item.transform);
                Make("Equip", item.transform);
                Child<UnityEngine.UI.Text>(item, "Text");
                Child<UnityEngine.UI.Image>(item, "Icon");
                var weaponItem = item.AddComponent<WeaponItem>();
                weaponItem.def = WeaponConfigHelper.Instance.GetWeaponLowestLevel(weapon.ItemID);
                // The first kind's item stays selected; later kinds leave it as it is.
                controller.currentWeapon = controller.currentWeapon ?? weaponItem;
                // The blank model for the kind is named "Model" plus the ItemID and sits under the
                // binder.
                controller.bingder.models.Add(new WeaponBinder.WeaponModel { itemID = weapon.ItemID, model = Make("Model" + weapon.ItemID, controller.bingder.transform) });
            }

            var details = Make("WeaponDetails", t);
            foreach (var name in new[] { "Name", "Level", "WeaponAtk", "SkillName", "SkillAtk", "CoolingTime", "SkillDesc" })
            {
                Child<UnityEngine.UI.Text>(details, name);
            }
            // The text sits under its own row, so hiding NextAtk hides the next level's attack as
            // well.
            Child<UnityEngine.UI.Text>(Make("NextAtk", details.transform), "WeaponNextAtk");
            Child<UnityEngine.UI.Image>(details, "SkillIcon");
            Make("MaxLevel", details.transform);
            Make("EnchantingBtn", details.transform);
            var buttons = Make("ButtonGrid", details.transform);
            foreach (var name in new[] { "LevelUp", "Buy", "Equip", "OneKeyMax" })
            {
                var button = Make(name, buttons.transform);
                button.AddComponent<UnityEngine.UI.Image>();
                Child<UnityEngine.UI.Text>(button, "Text").gameObject.AddComponent<UnityEngine.UI.Outline>();
                // The Price text carries the currency Icon as its child.
                Child<UnityEngine.UI.Image>(Child<UnityEngine.UI.Text>(button, "Price").gameObject, "Icon");
            }
            controller.weaponDetails = details.AddComponent<WeaponDetails>();
            controller.weaponDetails.icons = new Sprite[0];
            // Only LevelUp gets a Button; the other three are Image and Text only.
            buttons.transform.Find("LevelUp").gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(controller.weaponDetails.UpGradeWeaponLevel);
            var enchanting = Make("EnchantingPanel", t);
            // Switched off before EnchantingController is added, so the panel stays hidden until
            // it is opened.
            enchanting.SetActive(false);
            screens.enchantingControl = enchanting.AddComponent<EnchantingController>();
        }
    }
}
