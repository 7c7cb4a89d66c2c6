// The level-result scenes ("Statistic" for a story level, "EndlessStatistic" for an endless run), built in code:
// the result view model with what it finds (ScreenManager and its panels, MessageBoxManager and its boxes, PopManager
// with the clear-level bundles, the reward and ad view models, the star effects, the audio, the 3D model groups).
//
// StatisticViewModel.Start sends the level's KPI values (ServerService.EndStoryLevel) and pops the clear-level
// package (PopManager → ServerService.Popup); the reply fills the rewards and rolls stars, score and coins, and its
// buttons load "MainMenu" with the menus to reopen. EndlessStatisticViewModel.Start sends EndEndlessLevel; offline
// it asks to reconnect ("GameExitMessagebox"), and its answer enters "EndlessStatisticPanel", which rolls the result.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxvoVia.Host
{
    public static class StatisticScene
    {
        public const string StoryName = "Statistic";
        public const string EndlessName = "EndlessStatistic";

        // The screen states of each scene (the view models' panel constants); the first is the one it starts in.
        // The story result starts on its statistics panel (the end reply shows it); the endless result starts on
        // the treasure-box panel and enters its statistics panel when the end of the run is settled.
        static readonly string[] StoryPanels = { "StatisticPanel", "RankPanel" };
        static readonly string[] EndlessPanels = { "TreasureBoxPanel", "EndlessStatisticPanel", "RankPanel" };

        // Message boxes opened by name on the result's path (the view models, the reward popup); Scenes.PopManager adds its bundles'.
        static readonly string[] MessageBoxes =
        {
            "NetworkMessageBox", "GameExitMessagebox", "RankMessageBox", "CollectRewardMessagebox",
            "ItemInfoMessageBox", "GeneralTextMessagebox", "MaskMessageBox", "CurrencyMessagebox",
        };

        // The star and target effects that StatisticViewModel lights (MainMenuEffectManager's names).
        static readonly string[] StarEffects =
        {
            MainMenuEffectManager.Star1String, MainMenuEffectManager.Star2String, MainMenuEffectManager.Star3String,
            MainMenuEffectManager.Target1String, MainMenuEffectManager.Target2String, MainMenuEffectManager.Target3String,
            MainMenuEffectManager.FullString,
        };

        static readonly List<GameObject> roots = new List<GameObject>();

        public static void BuildStory()
        {
            roots.Clear();
            BuildCommon(StoryPanels);
            var effects = Make("MainMenuEffectManager");
            var items = new List<MainMenuEffectManager.EffectItem>();
            foreach (var name in StarEffects)
            {
                items.Add(new MainMenuEffectManager.EffectItem { name = name, fx = Make(name, effects.transform) });
            }
            effects.AddComponent<MainMenuEffectManager>().effectItems = items.ToArray();
            Make("StatisticViewModel").AddComponent<StatisticViewModel>();

            // The continue button's tutorial binders: the challenge stages' last step (ContinueChallenge), done when
            // ContinueCommand raises the view model's click counter; the menu's binders are in MainMenuScene.
            var canvas = roots.Find(r => r.name == "Canvas");
            var panel = canvas.transform.Find(StoryPanels[0]).gameObject;
            var uiCamera = Make("UICamera", canvas.transform).AddComponent<Camera>();
            MainMenuScene.Binder(panel, "ContinueButton", uiCamera, GuideStageType.ChallengeLevel1, GuideStepType.ContinueChallenge, "StatisticViewModel.ClickMainMenuButton");
            MainMenuScene.Binder(panel, "ContinueButton2", uiCamera, GuideStageType.ChallengeLevel2, GuideStepType.ContinueChallenge, "StatisticViewModel.ClickMainMenuButton");
            Activate();
        }

        public static void BuildEndless()
        {
            roots.Clear();
            BuildCommon(EndlessPanels);
            BuildModels();
            Make("EndlessStatisticViewModel").AddComponent<EndlessStatisticViewModel>();
            Activate();
        }

        static void Activate()
        {
            Scenes.Activate(roots);
            roots.Clear();
        }

        static GameObject Make(string name, Transform parent = null)
        {
            return Scenes.Make(name, parent, roots);
        }

        static void BuildCommon(string[] panelStates)
        {
            var boxes = Make("MessageBoxManager");
            boxes.AddComponent<MessageBoxManager>();
            foreach (var name in MessageBoxes)
            {
                Make(name, boxes.transform);
            }

            // The audio: an AudioSource child per AudioName, the base source for overlapping sounds, the music.
            var audio = Make("GameAudioManager");
            var audioManager = audio.AddComponent<GameAudioManager>();
            foreach (AudioName name in Enum.GetValues(typeof(AudioName)))
            {
                Make(name.ToString(), audio.transform).AddComponent<AudioSource>();
            }
            var baseAudio = Make("BaseAudio");
            baseAudio.AddComponent<AudioSource>();
            audioManager.baseAudioPrefab = baseAudio;
            audioManager.loopBgm = Make("LoopBgm").AddComponent<AudioSource>();

            // The popups the result reaches: rewards (a bought package, an ad), toasts, the ad service.
            var viewModels = Make("ViewModels");
            var collectReward = Make("CollectRewardViewModel", viewModels.transform).AddComponent<CollectRewardViewModel>();
            var toast = Make("ToastViewModel", viewModels.transform).AddComponent<ToastViewModel>();
            var itemInfo = Make("ItemInfoViewModel", viewModels.transform).AddComponent<ItemInfoViewModel>();
            Make("QuickPaymentViewModel", viewModels.transform).AddComponent<QuickPaymentViewModel>();
            Make("AdvertisementViewModel", viewModels.transform).AddComponent<AdvertisementViewModel>();
            var instances = Make("InstanceManager").AddComponent<InstanceManager>();
            instances.collectReward = collectReward;
            instances.toast = toast;
            instances.itemInfoViewModel = itemInfo;

            // PopManager with the clear-level packages that the result pops.
            Scenes.PopManager(Make("PopManager"), boxes.transform, false, "ClearLevelViewModel", "ClearLevelBundleViewModel",
                "ClearLevelRewardBundleViewModel", "HHClearLevelBundleViewModel", "MaxClearLevelBundleViewModel");

            // The screens: one panel per state.
            var canvas = Make("Canvas");
            Scenes.Screens(canvas, panelStates);
        }

        // The endless result's 3D stage: the treasure box and the character model groups, and the character's model.
        static void BuildModels()
        {
            var models = Make("GameMainMenuModelManager");
            var modelManager = models.AddComponent<GameMainMenuModelManager>();
            modelManager.mainMenuModels = new List<GameMainMenuModelManager.ModelItem>();
            foreach (var group in new[] { EndlessStatisticViewModel.EndlessGachaboxBox, EndlessStatisticViewModel.EndlessCharacterModel })
            {
                modelManager.mainMenuModels.Add(new GameMainMenuModelManager.ModelItem
                {
                    name = group,
                    root = Make(group, models.transform),
                    models = new List<GameObject>(),
                });
            }

            var custom = Make("CharacterCustomManager");
            var customManager = custom.AddComponent<CharacterCustomManager>();
            var point = modelManager.mainMenuModels[1].root.transform;
            customManager.modelOriginalPoint = point;
            customManager.mechaModelOriginalPoint = point;
            customManager.rolePreviewPoint = point;

            // The character's model prefab carries its Animator and the AutoAnimate that CharacterCustomManager drives.
            var character = BagManager.Instance.CurrentCharacterItem;
            var prefab = Resources.Load<GameObject>(CharacterCustomManager.rolePrefabPath + character.AssetName);
            if (prefab.GetComponent<Animator>() == null)
            {
                prefab.AddComponent<Animator>();
            }
            if (prefab.GetComponent<AutoAnimate>() == null)
            {
                prefab.AddComponent<AutoAnimate>();
            }
        }
    }
}
