// The scenes as the Unity project held them, built in code: their objects and the field values that the game reads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxvoVia.Host
{
    public static class Scenes
    {
        public const string Startup = "Startup";
        public const string MessageBoxName = "MessageBoxYesNoPanel";

        // The tables that DataPreloadTask hands to DataManager (path, type), as the scene listed them.
        static readonly KeyValuePair<string, string>[] PreloadedData =
        {
            new KeyValuePair<string, string>("Common/MechaItemData", "Gravity.IxvoVia.MechaItemContainer"),
            new KeyValuePair<string, string>("Common/TimeGachaboxData", "Gravity.IxvoVia.TimeGachaboxContainer"),
            new KeyValuePair<string, string>("Common/GachaboxData", "Gravity.IxvoVia.GachaboxContainer"),
            new KeyValuePair<string, string>("Common/MissionData", "Gravity.IxvoVia.MissionContainer"),
            new KeyValuePair<string, string>("Common/FeatureUnlockData", "Gravity.IxvoVia.FeatureUnlockContainer"),
            new KeyValuePair<string, string>("Common/SkillItemData", "Gravity.IxvoVia.SkillItemContainer"),
            new KeyValuePair<string, string>("Client/HintTextItemData", "Gravity.IxvoVia.HintTextItemContainer"),
            new KeyValuePair<string, string>("Client/PlayerAvaterItemData", "Gravity.IxvoVia.PlayerAvaterItemContainer"),
            new KeyValuePair<string, string>("Client/PlayerNameItemData", "Gravity.IxvoVia.PlayerNameItemContainer"),
            new KeyValuePair<string, string>("Common/AdvertisementData", "Gravity.IxvoVia.AdvertisementContainer"),
        };

        public static string CdnUrl
        {
            get { return Environment.GetEnvironmentVariable("IXVOVIA_CDN") ?? "file://" + Application.streamingAssetsPath + "/CDN"; }
        }

        public static void Register()
        {
            EngineLoop.RegisterScene(Startup, BuildStartup);
            EngineLoop.RegisterScene(MainMenuScene.Name, MainMenuScene.Build);
            EngineLoop.RegisterScene(SceneLoaderScene.Name, SceneLoaderScene.Build);
            EngineLoop.RegisterScene(StatisticScene.StoryName, StatisticScene.BuildStory);
            EngineLoop.RegisterScene(StatisticScene.EndlessName, StatisticScene.BuildEndless);
            foreach (var level in LevelScene.SceneNames)
            {
                EngineLoop.RegisterScene(level, LevelScene.Build);
            }
        }

        // A scene object as Unity deserializes one: a root stays inactive until its scene is complete (so its fields
        // are set before Awake) and joins roots when given; a child joins its parent.
        internal static GameObject Make(string name, Transform parent = null, List<GameObject> roots = null)
        {
            var go = new GameObject(name);
            if (parent == null)
            {
                go.SetActive(false);
                if (roots != null)
                {
                    roots.Add(go);
                }
            }
            else
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // Wakes a scene's roots in their order.
        internal static void Activate(IEnumerable<GameObject> roots)
        {
            foreach (var root in roots)
            {
                root.SetActive(true);
            }
        }

        static T Task<T>(GameObject startUp, string name, List<StartupController.TaskConfig> tasks) where T : Component
        {
            var worker = Make(name, startUp.transform);
            tasks.Add(new StartupController.TaskConfig { worker = worker });
            return worker.AddComponent<T>();
        }

        static void BuildStartup()
        {
            var master = Make("MasterServer");
            master.AddComponent<MasterServer>().cdnUrl = CdnUrl;

            // The splash's screens: the splash, then the info panel that Continue enters.
            var canvas = Make("Canvas");
            var screens = canvas.AddComponent<ScreenManager>();
            screens.startState = "Splash";
            screens.panels = new[] { Make("SplashPanel", canvas.transform), Make("InfoPanel", canvas.transform) };
            screens.screenStates = new[] { Screen("Splash", screens.panels[0]), Screen("InfoPanel", screens.panels[1]) };

            var boxes = Make("MessageBoxManager");
            boxes.AddComponent<MessageBoxManager>();
            Make(MessageBoxName, boxes.transform);

            // Kept across scene loads by TutorialGuideManagerIxvoVia, with SDKManager (named "GameSystem" for the
            // Android side's callbacks) and the store that GameLogin wakes.
            var system = Make("GameSystem");
            var tutorial = system.AddComponent<TutorialGuideManagerIxvoVia>();
            system.AddComponent<SDKManager>();
            tutorial.mask = Make("Mask", system.transform).AddComponent<UnityEngine.UI.Image>();
            Make("Skip", system.transform).AddComponent<UnityEngine.UI.Button>();
            TutorialGuide(tutorial);
            var store = Make("Store", system.transform);
            store.SetActive(false);
            store.AddComponent<Gravity.Platform.ServiceProviderManager>();

            // The startup tasks, run in order by StartupController once the splash's Continue has loaded the config.
            var startUp = Make("StartUp");
            var tasks = new List<StartupController.TaskConfig>();
            var dummy = Task<DummyTask>(startUp, "DummyTask", tasks);
            dummy.stepNumber = 5;
            dummy.duration = 0.5f;
            Task<DownloadConfigTask>(startUp, "DownloadConfigTask", tasks);
            var patch = Task<CheckPatchTask>(startUp, "CheckPatchTask", tasks);
            patch.bundleUri = "ixvovia/bundles";
            patch.messageBoxName = MessageBoxName;
            var preload = Task<DataPreloadTask>(startUp, "DataPreloadTask", tasks);
            preload.messageBoxName = MessageBoxName;
            foreach (var data in PreloadedData)
            {
                preload.dataList.Add(new DataPreloadTask.DataItem { path = data.Key, typeName = data.Value });
            }
            Task<VerifyGameDoc>(startUp, "VerifyGameDoc", tasks).messageBoxName = MessageBoxName;
            var login = Task<GameLogin>(startUp, "GameLogin", tasks);
            login.store = store;
            login.messageBoxName = MessageBoxName;
            login.loadingTask = Task<SceneLoadingTask>(startUp, "SceneLoadingTask", tasks);
            startUp.AddComponent<StartupController>().configs = tasks.ToArray();

            var splash = Make("SplashScene");
            var controller = splash.AddComponent<SplashSceneController>();
            controller.startUp = startUp;
            controller.actions = new[] { new SplashSceneController.Action { duration = 1f, function = SplashSceneController.Function.ChangeMenu, stringValue = "Splash" } };

            Activate(new[] { master, canvas, boxes, system, splash });
        }

        // The menu tutorial's layer (render root, camera, hand, message boards, input mask; hidden until a step shows
        // them) and its stages: each GuideStageType with the steps that GuideStepType names for it, in the order the
        // manager's Reset*/MoveTo* methods index them. A step is done when its binder's bound value reaches targetValue
        // (1: the guided button's click counter); a content step (target 0) passes as soon as its binder registers.
        // The trailing Low step (the level's continue button, the panel's exit) may be skipped: the stage is saved on the
        // server when its last High step is done. Condition tutorials are configured by none here. The systems that
        // unlock with the story (CheckIsUnlocked, SystemUnlocker) and the cleared level each needs: endless mode at 3
        // (FeatureUnlockData's UnlockEndlessMode mission), pets at 4 (the hint text PetLockText).
        static void TutorialGuide(TutorialGuideManagerIxvoVia tutorial)
        {
            var t = tutorial.transform;
            tutorial.enableDebug = true;
            tutorial.distance = 10f;
            tutorial.renderRoot = Make("RenderRoot", t).transform;
            tutorial.renderCamera = Make("TutorialCamera", t).AddComponent<Camera>();
            tutorial.hand = Make("Hand", t).transform;
            tutorial.contentPanel = Make("ContentPanel", t);
            tutorial.contentText = Make("Text", tutorial.contentPanel.transform).AddComponent<UnityEngine.UI.Text>();
            tutorial.centerContent = Make("CenterContent", t);
            tutorial.centerContentText = Make("Text", tutorial.centerContent.transform).AddComponent<UnityEngine.UI.Text>();
            tutorial.gachaContent = Make("GachaContent", t);
            tutorial.gachaContentText = Make("Text", tutorial.gachaContent.transform).AddComponent<UnityEngine.UI.Text>();
            tutorial.inputMask = Make("InputMask", t);
            foreach (var hidden in new[] { tutorial.mask.gameObject, tutorial.hand.gameObject, tutorial.contentPanel, tutorial.centerContent, tutorial.gachaContent, tutorial.inputMask })
            {
                hidden.SetActive(false);
            }
            tutorial.contentMasks = new UnityEngine.UI.Image[0];

            tutorial.tutorialConfigData = new List<TutorialGuideManagerIxvoVia.TutorialStageState>
            {
                Stage(GuideStageType.ChallengeLevel1,
                    Step(GuideStepType.PlayIntroduce, 0), Step(GuideStepType.ChallengeButton, 1),
                    Step(GuideStepType.LevelNode, 1, 1), Step(GuideStepType.LevelNodePanel, 1),
                    Step(GuideStepType.ContinueChallenge, 1, 0, StepImportance.Low)),
                Stage(GuideStageType.CharacterPanel,
                    Step(GuideStepType.CharacterButton, 1), Step(GuideStepType.PreviewRole, 0),
                    Step(GuideStepType.LevelUpButton, 1), Step(GuideStepType.ExitCharacterPanel, 1, 0, StepImportance.Low)),
                Stage(GuideStageType.MechaPanel,
                    Step(GuideStepType.MechaButton, 1), Step(GuideStepType.PreviewMecha, 0),
                    Step(GuideStepType.MechaUpgradeButton, 1), Step(GuideStepType.ExitMechaPanel, 1, 0, StepImportance.Low)),
                Stage(GuideStageType.ChallengeLevel2,
                    Step(GuideStepType.ChallengeButton, 1), Step(GuideStepType.LevelNode, 1, 2),
                    Step(GuideStepType.LevelNodePanel, 1), Step(GuideStepType.ContinueChallenge, 1, 0, StepImportance.Low)),
            };
            tutorial.unlockSystemData = new List<TutorialGuideManagerIxvoVia.UnlockSystemConfig>
            {
                new TutorialGuideManagerIxvoVia.UnlockSystemConfig { systemType = ConditionTutorialStage.UnlockEndlessMode, targetLevel = 3 },
                new TutorialGuideManagerIxvoVia.UnlockSystemConfig { systemType = ConditionTutorialStage.UnlockPetAnimation, targetLevel = 4 },
            };
        }

        static TutorialGuideManagerIxvoVia.TutorialStageState Stage(GuideStageType stage, params TutorialGuideManagerIxvoVia.TutorialGuideStepItem[] steps)
        {
            var state = new TutorialGuideManagerIxvoVia.TutorialStageState(stage);
            state.stepList.AddRange(steps);
            return state;
        }

        // A step. A content step (target 0) shows its text, the key the manager names (TutorialLoacalize + step type);
        // a button step shows the hand on its binder.
        static TutorialGuideManagerIxvoVia.TutorialGuideStepItem Step(GuideStepType type, int targetValue, int extraValue = 0,
            StepImportance importance = StepImportance.High)
        {
            return new TutorialGuideManagerIxvoVia.TutorialGuideStepItem
            {
                stepType = type,
                content = targetValue == 0 ? TutorialGuideManagerIxvoVia.TutorialLoacalize + type : string.Empty,
                targetValue = targetValue,
                extraValue = extraValue,
                completeFunction = Gravity.IxvoVia.KPICompleteFunction.Always,
                stepImportance = importance,
            };
        }

        // The canvas's panels, one per menu state left with Back, and the ScreenManager that shows them, from the first.
        internal static ScreenManager Screens(GameObject canvas, string[] names)
        {
            var panels = new List<GameObject>();
            var states = new List<ScreenManager.ScreenState>();
            foreach (var name in names)
            {
                var panel = Make(name, canvas.transform);
                panels.Add(panel);
                states.Add(new ScreenManager.ScreenState
                {
                    name = name,
                    tag = ScreenManager.ScreenStateTag.BackSpace,
                    panels = new List<GameObject> { panel },
                });
            }
            var screens = canvas.AddComponent<ScreenManager>();
            screens.startState = names[0];
            screens.panels = panels.ToArray();
            screens.screenStates = states.ToArray();
            return screens;
        }

        // PopManager on go, as the scenes held it: its popItemObject carries the bundle view model of each row of
        // MainMenuScene.Bundles (of the named classes only, when some are named), its box under MessageBoxManager (boxes);
        // ClearLevelViewModel is its clearLevel. A level's bundles are inGame (a bought one hands back to the run).
        internal static void PopManager(GameObject go, Transform boxes, bool inGame, params string[] classNames)
        {
            var pop = go.AddComponent<PopManager>();
            pop.popItemObject = Make("PopItems", go.transform);
            var bundles = MainMenuScene.Bundles;
            for (int i = 0; i < bundles.GetLength(0); i++)
            {
                if (classNames.Length > 0 && Array.IndexOf(classNames, bundles[i, 0]) < 0)
                {
                    continue;
                }
                var bundle = (BaseBundleViewModel)pop.popItemObject.AddComponent(typeof(PopManager).Assembly.GetType(bundles[i, 0]));
                bundle.messageboxName = bundles[i, 1];
                bundle.packageCategory = (Gravity.IxvoVia.PackageCategoryFlag)Enum.Parse(typeof(Gravity.IxvoVia.PackageCategoryFlag), bundles[i, 2]);
                bundle.inGame = inGame;
                Make(bundle.messageboxName, boxes);
                pop.clearLevel = bundle as ClearLevelViewModel ?? pop.clearLevel;
            }
        }

        static ScreenManager.ScreenState Screen(string name, GameObject panel)
        {
            return new ScreenManager.ScreenState { name = name, panels = new List<GameObject> { panel } };
        }
    }
}
