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

        public static string ServerAddress
        {
            get { return Environment.GetEnvironmentVariable("IXVOVIA_SERVER") ?? "127.0.0.1"; }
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

        // A scene object, inactive until the scene is complete, as Unity deserializes one before Awake.
        static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent == null)
            {
                go.SetActive(false);
            }
            else
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        static void Activate(params GameObject[] roots)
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
            login.serverList = new List<string> { ServerAddress };
            login.store = store;
            login.messageBoxName = MessageBoxName;
            login.loadingTask = Task<SceneLoadingTask>(startUp, "SceneLoadingTask", tasks);
            startUp.AddComponent<StartupController>().configs = tasks.ToArray();

            var splash = Make("SplashScene");
            var controller = splash.AddComponent<SplashSceneController>();
            controller.startUp = startUp;
            controller.actions = new[] { new SplashSceneController.Action { duration = 1f, function = SplashSceneController.Function.ChangeMenu, stringValue = "Splash" } };

            Activate(master, canvas, boxes, system, splash);
        }

        static ScreenManager.ScreenState Screen(string name, GameObject panel)
        {
            return new ScreenManager.ScreenState { name = name, panels = new List<GameObject> { panel } };
        }
    }
}
