using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gravity.IxvoVia;
using Xunit;

namespace IxvoVia.Tests
{
    // One short test a main-menu job, typed from the start as a user plays it.
    public class MenuJobTests : GameTest
    {
        /// <summary>
        /// Every script starts from the splash screen and waits there first, so the lines given run
        /// from the main menu.
        /// </summary>
        string[] Menu(params string[] lines)
        {
            var all = new List<string> { "SplashSceneController.ContinueCommand", "wait 30" };
            all.AddRange(lines);
            return Play(all.ToArray());
        }

        [Fact]
        public void ALockedChapterOpensItsUnlockBoxAndDiamondsUnlockIt()
        {
            // A save with chapter A's levels cleared, level 3 with a star missing: 8 stars, chapter B asks for all 9.
            Menu();
            // The empty run above leaves an account file in saveFolder, which is edited here and
            // read back by the next run.
            var path = Path.Combine(saveFolder, DatabaseService.AccountFileName);
            var data = SaveHelper.Load<NewUserData>(path, EncryptionService.Instance);
            for (int level = 1; level <= 3; level++)
            {
                // Levels 1 and 2 get three stars and level 3 gets two: 3 + 3 + 2 = 8. Best and
                // last are set together so the two agree.
                data.state.LevelStates[level].BestStarLevel = data.state.LevelStates[level].LastStarLevel = level == 3 ? LevelStarNumber.Two : LevelStarNumber.Three;
            }
            // The chapter total and the account total are both set to the same 8, matching the
            // level stars above.
            data.state.LevelChapterStates[1].LevelChapterStarNumber = data.state.LevelStarAmount = 8;
            // Only the three cleared levels are unlocked, so nothing past chapter A counts as
            // open.
            data.state.UnlockedLevels = 3;
            SaveHelper.Save(path, data, EncryptionService.Instance);

            // This run starts from the edited save, so chapter B is locked by one star.
            var output = Menu("MainMenuViewModel.StoryNodeCommand", "ChapterB.ClickLockedCommand", "MessageBoxManager.CurrentMessageBox",
                "UnlockLevelViewModel.UnlockCommand", "ChapterB.IsUnlock", "PlayerInfo.Diamond", "MessageBoxManager.CurrentMessageBox");
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = UnlockLevelMessageBox", output);
            Assert.Contains("> ChapterB.IsUnlock = True", output);
            // The new account holds 100 diamonds, so ending at 50 means the unlock took 50.
            Assert.Contains("> PlayerInfo.Diamond = 50", output);
            // The last box read comes after the unlock and must be empty, so the unlock box has
            // closed. Contains alone would also match the earlier reads.
            Assert.Equal("> MessageBoxManager.CurrentMessageBox = ", System.Array.FindLast(output, l => l.StartsWith("> MessageBoxManager.CurrentMessageBox")));
        }

        [Fact]
        public void ANewBestScoreIsBeatenOnlyOnce()
        {
            // The first level is cleared twice in one script, and IsBestScore is read after each
            // result.
            var output = Menu("MainMenuViewModel.StoryNodeCommand", "ChapterA.SelectCommand", "GameStateManager.LevelNodeList[0].ClickLevelNode",
                "LevelBeginViewModel.StartStoryLevelCommand", "LevelBeginViewModel.FlyCommand", "wait 15.5", "ClearLevelViewModel.ExitCommand", "wait 60",
                "StatisticViewModel.IsBestScore", "StatisticViewModel.ClickBackStoryButton", "wait 5", "GameStateManager.LevelNodeList[0].ClickLevelNode",
                "LevelBeginViewModel.StartStoryLevelCommand", "LevelBeginViewModel.FlyCommand", "wait 15.5", "ClearLevelViewModel.ExitCommand", "wait 60",
                "StatisticViewModel.IsBestScore");
            var best = System.Array.FindAll(output, l => l.StartsWith("> StatisticViewModel.IsBestScore"));
            // Both reads are compared in order: the first run sets the best score, and the second,
            // on the same level, does not beat it.
            Assert.Equal(new[] { "> StatisticViewModel.IsBestScore = True", "> StatisticViewModel.IsBestScore = False" }, best);
        }

        [Fact]
        public void TheWeaponBundleOpensWithItsRewards()
        {
            var output = Menu("MainMenuViewModel.WeaponCommand", "MessageBoxManager.CurrentMessageBox", "WeaponBundleViewModel.RewardItemList");
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = WeaponBundleMessagebox", output);
            // The main-menu command alone opens the weapon bundle box with its two rewards.
            Assert.Contains("> WeaponBundleViewModel.RewardItemList = [2 items]", output);
        }

        [Fact]
        public void ThePlayerDetailOpensTheNameAndTheAvatarBoxes()
        {
            var output = Menu("GamePlayerDetailViewModel.ChangeNameCommand", "MessageBoxManager.CurrentMessageBox", "ChangeNameViewModel.CancelCommand",
                "GamePlayerDetailViewModel.ChangeAvaterCommand", "MessageBoxManager.CurrentMessageBox");
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = PlayerChangeNameMessageBox", output);
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = PlayerInfoMessageBox", output);
        }

        [Fact]
        public void SwitchingTheSoundOffAndOnUnmutesTheMusic()
        {
            // This test builds the audio manager by hand and runs no script, so loopBgm has to be
            // set before SetSoundSwitch uses it.
            var audio = new UnityEngine.GameObject("GameAudioManager").AddComponent<GameAudioManager>();
            audio.loopBgm = new UnityEngine.GameObject("LoopBgm").AddComponent<UnityEngine.AudioSource>();
            audio.SetSoundSwitch(false);
            Assert.True(audio.loopBgm.mute);
            audio.SetSoundSwitch(true);
            Assert.False(audio.loopBgm.mute);
        }

        [Fact]
        public void ARewardsDetailOpensItsInfoBoxAndCollectingClosesTheRewardBox()
        {
            // Buying gold opens the collect box. Its first reward's detail is opened and closed
            // before collecting.
            var output = Menu("MainMenuViewModel.ShopCommand", "ShopViewModel.GoldPageCommand", "ShopViewModel.ShopCoinItemList[0].BuyCommand",
                "CollectRewardViewModel.RewardItemList[0].ShowRewardDetailCommand", "MessageBoxManager.CurrentMessageBox", "ItemInfoViewModel.ItemDesc",
                "ItemInfoViewModel.ExitCommand", "CollectRewardViewModel.CollectCommand", "wait 2", "MessageBoxManager.CurrentMessageBox");
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = ItemInfoMessageBox", output);
            Assert.Contains("> ItemInfoViewModel.ItemDesc = 1000 gold", output);
            // Only the last box read, taken after collecting and the wait, has to be empty, so the
            // reward box has gone.
            Assert.Equal("> MessageBoxManager.CurrentMessageBox = ", System.Array.FindLast(output, l => l.StartsWith("> MessageBoxManager.CurrentMessageBox")));
        }

        [Fact]
        public void ShopBuysGoldWithDiamonds()
        {
            var output = Menu("MainMenuViewModel.ShopCommand", "ShopViewModel.GoldPageCommand", "ShopViewModel.ShopCoinItemList[0].BuyCommand",
                "PlayerInfo.Gold", "PlayerInfo.Diamond");
            // The 2000 starting gold plus the 1000 bought gives 3000.
            Assert.Contains("> PlayerInfo.Gold = 3000", output);
            // The 100 starting diamonds less 10 for the gold item gives 90.
            Assert.Contains("> PlayerInfo.Diamond = 90", output);
        }

        [Fact]
        public void CharacterLevelUpgradeCostsGold()
        {
            // The level-max offer is paid with money: its tap waits for the billing, which stays unpaid.
            var output = Menu("MainMenuViewModel.RoleCommand", "RoleViewModel.UpgradeCommand", "click Body/Btn_UpgradeMax",
                "RoleViewModel.CharacterItemList[0].Level", "PlayerInfo.Gold");
            Assert.Contains("> click Body/Btn_UpgradeMax done", output);
            Assert.Contains("> RoleViewModel.CharacterItemList[0].Level = 2", output);
            // The first upgrade takes 100 of the 2000 gold, so the character reaches level 2 at
            // 1900. The unpaid max offer charges nothing.
            Assert.Contains("> PlayerInfo.Gold = 1900", output);
        }

        [Fact]
        public void ADailyMissionDoneIsClaimedOnce()
        {
            // Buying a heart item with diamonds completes daily mission 3, which is then claimed.
            var output = Menu("MainMenuViewModel.ShopCommand", "ShopViewModel.HeartPageCommand", "ShopViewModel.ShopHeartItemList[0].BuyCommand",
                "ShopViewModel.BackCommand", "MainMenuViewModel.MissionCommand", "MissionViewModel.DailyMissionsItemList[3].IsDone",
                "MissionViewModel.DailyMissionsItemList[3].GetAwardCommand", "PlayerInfo.Diamond", "MissionViewModel.TaskScore");
            Assert.Contains("> MissionViewModel.DailyMissionsItemList[3].IsDone = True", output);
            // Starting from 100, the heart item's 5 diamonds are spent and the award is added;
            // ending at 100 means the award gave the 5 back.
            Assert.Contains("> PlayerInfo.Diamond = 100", output);
            Assert.Contains("> MissionViewModel.TaskScore = 40", output);
        }

        [Fact]
        public void DailySignInRewardsOnceADay()
        {
            // Sign is pressed twice, and the first cell is read before and after the first press.
            var output = Menu("MainMenuViewModel.SignCommand", "SignInViewModel.SignInItemList[0].IsSignIn", "SignInViewModel.SignCommand",
                "SignInViewModel.SignInItemList[0].IsSignIn", "SignInViewModel.SignCommand", "PlayerInfo.Gold");
            // One sign-in's 1000 on top of 2000 gives 3000, so the second press adds nothing.
            Assert.Contains("> PlayerInfo.Gold = 3000", output);
            // The first day shows signed only once it is.
            Assert.Equal(new[] { "False", "True" }, output.Where(l => l.StartsWith("> SignInViewModel.SignInItemList[0].IsSignIn = ")).Select(l => l.Split(' ').Last()));
        }

        [Fact]
        public void AGiftBundleOpensWithItsRewardsAndUnpaidStaysUnowned()
        {
            // The claim waits on a billing that is never paid, so the bundle stays unowned after
            // the wait.
            var output = Menu("MainMenuViewModel.ClearLevelBundleCommand", "ClearLevelBundleViewModel.RewardItemList",
                "ClearLevelBundleViewModel.ClaimCommand", "wait 2", "ClearLevelBundleViewModel.IsOwnPackage");
            Assert.Contains("> ClearLevelBundleViewModel.RewardItemList = [2 items]", output);
            Assert.Contains("> ClearLevelBundleViewModel.IsOwnPackage = False", output);
        }

        [Fact]
        public void HeartsAreSpentOnALevelAndBought()
        {
            // Starting the level spends one heart, from 5/5 to 4/5. The heart item adds 6, giving
            // 10/5, so stamina can go over its maximum.
            var output = Menu("MainMenuViewModel.StoryNodeCommand", "ChapterA.SelectCommand", "GameStateManager.LevelNodeList[0].ClickLevelNode",
                "LevelBeginViewModel.StartStoryLevelCommand", "PlayerInfo.StaminaString", "PlayerViewModel.IsCountDown",
                "PlayerViewModel.AddHeartCommand", "ShopViewModel.ShopHeartItemList[0].BuyCommand", "PlayerInfo.StaminaString", "wait 2",
                "PlayerViewModel.IsCountDown");
            Assert.Contains("> PlayerInfo.StaminaString = 4/5", output);
            Assert.Contains("> PlayerInfo.StaminaString = 10/5", output);
            var countDown = System.Array.FindAll(output, l => l.StartsWith("> PlayerViewModel.IsCountDown"));
            // The countdown runs while stamina is below its maximum and stops once it is full or
            // over.
            Assert.Equal(new[] { "> PlayerViewModel.IsCountDown = True", "> PlayerViewModel.IsCountDown = False" }, countDown);
        }

        [Fact]
        public void TheSoundSwitchIsKeptInPlayerPrefs()
        {
            var output = Menu("MainMenuViewModel.SettingCommand", "GameSettingViewModel.SwitchSoundCommand", "GameSettingViewModel.SoundSwitch");
            Assert.Contains("> GameSettingViewModel.SoundSwitch = False", output);
            // The switch is written to playerprefs.txt as the key, a tab, and 0 for off.
            Assert.Contains("SoundSwitch\t0", File.ReadAllText(Path.Combine(saveFolder, "playerprefs.txt")));
        }
            [Fact]
        public void ABoughtCharacterIsUnlockedAndSelectedAndItsWeaponLevelsUp()
        {
            // The character brings its default weapon, equipped (its Equip button greyed); on the mecha panel it levels up (the level-up button is
            // named after the next level) to its maximum, where the level-up and one-key max offers end.
            var output = Menu("MainMenuViewModel.RoleCommand", "RoleViewModel.CharacterItemList[1].SelectCommand", "RoleViewModel.BuyCommand",
                "PlayerInfo.PlayerMsg.SelectedCharacter", "RoleViewModel.CharacterItemList[1].IsLock", "PlayerInfo.Gold", "RoleViewModel.BackCommand",
                "MainMenuViewModel.ArmorCommand", "click Grid/Weapon1", "click ButtonGrid/Equip", "click ButtonGrid/2", "PlayerInfo.Gold", "click ButtonGrid/OneKeyMax",
                "click ButtonGrid/3", "PlayerInfo.Gold", "click ButtonGrid/OneKeyMax", "click ButtonGrid/3", "click WeaponDetails/EnchantingBtn");
            // The new character is selected as soon as it is bought.
            Assert.Contains("> PlayerInfo.PlayerMsg.SelectedCharacter = GoldDragon", output);
            Assert.Contains("> RoleViewModel.CharacterItemList[1].IsLock = False", output);
            // Each level-up takes the price of the level it reaches, shown at once and kept; the greyed button takes no tap.
            Assert.Equal(new[] { "> PlayerInfo.Gold = 1000", "> PlayerInfo.Gold = 900", "> PlayerInfo.Gold = 700" }, System.Array.FindAll(output, l => l.StartsWith("> PlayerInfo.Gold")));
            // The 700 is also in the account file on disk, so the spending is saved and not only
            // shown.
            Assert.Equal(700, SaveHelper.Load<NewUserData>(Path.Combine(saveFolder, DatabaseService.AccountFileName), EncryptionService.Instance).player.Gold);
            // The first OneKeyMax tap and the first level-3 tap find their buttons. Once the
            // weapon is at its maximum, the second of each is gone, so only these three are
            // missing, in this order.
            Assert.Equal(new[] { "> not found: ButtonGrid/Equip", "> not found: ButtonGrid/OneKeyMax", "> not found: ButtonGrid/3" }, System.Array.FindAll(output, l => l.StartsWith("> not found")));
            Assert.Contains("> click WeaponDetails/EnchantingBtn done", output);
            // The weapon state is read back from player prefs, not from the account file.
            Assert.Contains("WeaponData\t3|True", File.ReadAllText(Path.Combine(saveFolder, "playerprefs.txt")));
        }

        [Fact]
        public void TheFreePetGachaGivesAPetThenCountsDown()
        {
            var output = Menu("MainMenuViewModel.PetCommand", "PetViewModel.LuckGrawCommand", "NormalPetGachabox.ClaimCommnad", "LuckDrawViewModel.OpenCommand",
                "wait 2", "LuckDrawViewModel.OpenCallBackCommand", "OnceRewardItem.ItemID", "LuckDrawViewModel.ConfirmCommand", "NormalPetGachabox.IsFree");
            // The item id is only checked to be a pet, since the draw decides which one.
            Assert.Contains(output, l => l.StartsWith("> OnceRewardItem.ItemID = Pet_"));
            Assert.Contains("> NormalPetGachabox.IsFree = False", output);
        }

        [Fact]
        public void ATimedGachaboxStartsItsCountdownAndAPaidOneOpensWithNoErrorBox()
        {
            // The free box counts down; box A (diamonds) is opened, its three rewards shown, and closed.
            var lines = new List<string> { "MainMenuViewModel.TimerDropsCommand", "FreeSlot.ClaimCommnad", "wait 3", "FreeSlot.IsCountdown", "PurchaseASlot.ClaimCommnad" };
            // The open, callback and reward-end steps are repeated four times.
            for (int click = 0; click < 4; click++)
            {
                lines.AddRange(new[] { "TimeGachaboxViewModel.ClickOpenCommand", "wait 2", "TimeGachaboxViewModel.ClickOpenCallbackCommand",
                    "TimeGachaboxViewModel.ShowRewardEndCommand" });
            }
            lines.Add("MessageBoxManager.CurrentMessageBox");
            var output = Menu(lines.ToArray());
            Assert.Contains("> FreeSlot.IsCountdown = True", output);
            // The script has only one box read, at the end, so this means no box is left open,
            // including an error box.
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = ", output);
        }

        [Fact]
        public void AStoryLevelFromTheMapEndsInItsResultAndUnlocksTheNext()
        {
            var output = Menu("MainMenuViewModel.StoryNodeCommand", "ChapterA.SelectCommand", "GameStateManager.LevelNodeList[0].ClickLevelNode",
                "LevelBeginViewModel.StartStoryLevelCommand", "LevelBeginViewModel.FlyCommand", "wait 15.5", "ClearLevelViewModel.ExitCommand", "wait 60",
                "StatisticViewModel.Coin",
                "StatisticViewModel.IsSuccess", "StatisticViewModel.StarNumber", "StatisticViewModel.ClickBackStoryButton", "wait 5",
                "GameStateManager.LevelNodeList[1].IsLock", "LevelNodeViewModel.OpenDropsCommand",
                "StarTreasureViewModel.StarTreasureItemList[0].ClaimRewardCommand", "StarTreasureViewModel.StarTreasureItemList[0].IsGetedAward");
            Assert.Contains("> StatisticViewModel.IsSuccess = True", output);
            Assert.Contains("> StatisticViewModel.StarNumber = 3", output);
            // The result's coins are those paid for the run (with the level's fixed reward, a GoldPack of 1000).
            int coin = int.Parse(System.Array.Find(output, l => l.StartsWith("> StatisticViewModel.Coin = ")).Substring(28));
            // The logged gain is the run's coins plus the fixed 1000. For example, a result of 250
            // coins logs Gold +1250.
            Assert.Contains(output, l => l.StartsWith("[DataEye] coin gain Gold +" + (coin + 1000) + " (StoryLevelPickup)"));
            Assert.Contains("> GameStateManager.LevelNodeList[1].IsLock = False", output);
            Assert.Contains("> StarTreasureViewModel.StarTreasureItemList[0].IsGetedAward = True", output);
        }
        [Fact]
        public void TheBackKeyOpensTheExitBoxAndNoKeepsPlaying()
        {
            // Escape opens the exit box. No closes it and leaves the game running with the account
            // as it was.
            var output = Menu("key Escape", "MessageBoxManager.CurrentMessageBox", "MessageBoxManager.NoCommand", "MessageBoxManager.CurrentMessageBox", "PlayerInfo.Gold");
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = GameExitMessagebox", output);
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = ", output);
            // The gold is still the starting 2000, so leaving the box through No changes nothing.
            Assert.Contains("> PlayerInfo.Gold = 2000", output);
        }
        [Fact]
        public void TheFirstGuideStageRunsAndIsKeptThroughTheServer()
        {
            // Starting the first story level completes the first guide step and moves the guide
            // on.
            var first = Menu("MainMenuViewModel.StoryNodeCommand", "ChapterA.SelectCommand", "GameStateManager.LevelNodeList[0].ClickLevelNode",
                "LevelBeginViewModel.StartStoryLevelCommand");
            Assert.Contains(first, l => l.Contains("ChallengeLevel1/ChallengeButton completed"));
            Assert.Contains(first, l => l.Contains("Current stage change from ChallengeLevel1 to CharacterPanel"));
            // A fresh start with no commands has to resume at the stage the first run reached.
            var second = Menu();
            Assert.Contains(second, l => l.Contains("Current stage is CharacterPanel"));
        }
        [Fact]
        public void TheGuideGoesOnFromLevel1sResultToTheCharacterPanel()
        {
            var output = Menu("MainMenuViewModel.StoryNodeCommand", "ChapterA.SelectCommand", "GameStateManager.LevelNodeList[0].ClickLevelNode",
                "LevelBeginViewModel.StartStoryLevelCommand", "LevelBeginViewModel.FlyCommand", "wait 15.5", "ClearLevelViewModel.ExitCommand", "wait 60",
                "ClearLevelViewModel.ExitCommand", "StatisticViewModel.ContinueCommand", "wait 5", "MainMenuViewModel.RoleCommand");
            // The second result exit and Continue return to the menu, where the role command
            // completes the guide's character step.
            Assert.Contains(output, l => l.Contains("CharacterPanel/CharacterButton completed"));
        }
        [Fact]
        public void EndlessModeUnlocksOnceItsStoryLevelsAreCleared()
        {
            // Before any level is cleared, only the lock button is shown, and tapping it gives the
            // locked toast.
            var lines = new List<string> { "click EndlessButton", "click EndlessLockButton", "ToastViewModel.GeneralText", "NormalDSlot.ClaimCommnad",
                "ToastViewModel.GeneralText", "screen", "ChapterA.SelectCommand" };
            // The indexes 0 to 2 are story levels 1 to 3.
            for (int level = 0; level < 3; level++)
            {
                // The run's package pops the clear-level reward in levels 1 and 2, the clear-level bundle in level 3.
                lines.AddRange(new[] { "MainMenuViewModel.StoryNodeCommand", "GameStateManager.LevelNodeList[" + level + "].ClickLevelNode",
                    "LevelBeginViewModel.StartStoryLevelCommand", "LevelBeginViewModel.FlyCommand", "wait 15.5",
                    (level < 2 ? "ClearLevelViewModel" : "ClearLevelBundleViewModel") + ".ExitCommand", "wait 60", "ClearLevelViewModel.ExitCommand",
                    "StatisticViewModel.ContinueCommand", "wait 5" });
            }
            // After the three clears, the lock button is gone and the endless button opens its
            // panel.
            lines.AddRange(new[] { "click EndlessLockButton", "click EndlessButton", "screen" });
            var output = Menu(lines.ToArray());
            // Only these two not-found lines are allowed, and in this order: the unlocked button
            // before the clears and the lock button after them.
            Assert.Equal(new[] { "> not found: EndlessButton", "> not found: EndlessLockButton" }, System.Array.FindAll(output, l => l.StartsWith("> not found")));
            Assert.Contains("> ToastViewModel.GeneralText = Endless Model Lock", output);
            Assert.Contains("> ToastViewModel.GeneralText = Endless Treasure Locked", output);
            // The first screen read stays on the main menu and the last one is the endless panel.
            Assert.Equal(new[] { "> screen = MainMenuPanel", "> screen = EndlessPanel" }, System.Array.FindAll(output, l => l.StartsWith("> screen")));
            Assert.Contains(output, l => l.StartsWith("Save stage info UnlockEndlessMode"));
        }
        [Fact]
        public void ANewNameAsksToBeOnlineOffline()
        {
            var output = Menu("MainMenuViewModel.SettingCommand", "GameSettingViewModel.PlayerInfoCommand", "MessageBoxManager.CurrentMessageBox",
                "PlayerInfoViewModel.NewName = Tester", "PlayerInfoViewModel.ConfirmCommand", "ToastViewModel.GeneralText", "PlayerInfo.PlayerName");
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = PlayerInfoMessageBox", output);
            Assert.Contains("> ToastViewModel.GeneralText = Need Online", output);
            // Offline, the name change is refused and the player name stays empty.
            Assert.Contains("> PlayerInfo.PlayerName = ", output);
        }

        [Fact]
        public void AGiftCodeIsCheckedThenRedeemedThroughTheServer()
        {
            // Confirming with no code gives the empty-code toast. A typed code then fails when it
            // is checked.
            var output = Menu("MainMenuViewModel.SettingCommand", "GameSettingViewModel.ExchangeCodeCommand", "ExchangeCodeViewModel.ConfrimCommand",
                "ToastViewModel.GeneralText", "ExchangeCodeViewModel.ExchangeCodeString = GIFT2024", "ExchangeCodeViewModel.ConfrimCommand", "ToastViewModel.GeneralText");
            Assert.Contains("> ToastViewModel.GeneralText = Exchange Code Not Empty", output);
            Assert.Contains("> ToastViewModel.GeneralText = Exchange Fail Desc", output);
        }

        [Fact]
        public void NoAdIsAvailableSoAFreeRewardGivesNothing()
        {
            var output = Menu("AdvertisementViewModel.EnableVideoAD", "AdvertisementViewModel.FreeGoldCommand", "PlayerInfo.Gold");
            Assert.Contains("> AdvertisementViewModel.EnableVideoAD = False", output);
            // With no video ad available, the free-gold command leaves the 2000 gold as it was.
            Assert.Contains("> PlayerInfo.Gold = 2000", output);
        }
        [Fact]
        public void AMechaLevelsUpToItsMaximumAndUnlocksItsRunes()
        {
            // The third upgrade comes after the maximum is reached, so only two are paid. 2000 -
            // 1400 = 600 for both together.
            var output = Menu("MainMenuViewModel.ArmorCommand", "MechaViewModel.UpgradeCommand", "MechaViewModel.UpgradeCommand",
                "MechaViewModel.LevelInfo", "MechaViewModel.IsMechaRunesUnlocked", "MechaViewModel.UpgradeCommand", "PlayerInfo.Gold");
            Assert.Contains("> MechaViewModel.LevelInfo = 3/3", output);
            Assert.Contains("> MechaViewModel.IsMechaRunesUnlocked = True", output);
            Assert.Contains("> PlayerInfo.Gold = 1400", output);
        }

        [Fact]
        public void APassiveImprintIsBoughtOnce()
        {
            var output = Menu("MainMenuViewModel.ImprintCommand", "ImprintViewModel.PassivityItemList[0].BuyCommand", "PlayerInfo.Diamond",
                "ImprintViewModel.PassivityItemList[0].BuyCommand", "PlayerInfo.Diamond", "ImprintViewModel.PassivityItemList[0].IsOwnPackage");
            // Two reads at 40, that is 100 - 60, mean the second buy charged nothing.
            Assert.Equal(2, System.Array.FindAll(output, l => l == "> PlayerInfo.Diamond = 40").Length);
            Assert.Contains("> ImprintViewModel.PassivityItemList[0].IsOwnPackage = True", output);
        }
        [Fact]
        public void TheLadderShowsItsGroupOfflineWithoutARank()
        {
            var output = Menu("MainMenuViewModel.EndlessCommand", "EndlessModelViewModel.LadderGroupCommand", "LadderViewModel.IsDisconnect",
                "LadderViewModel.LadderRank", "LadderViewModel.CurrentLadderName", "LadderViewModel.NextLadderName");
            Assert.Contains("> LadderViewModel.IsDisconnect = True", output);
            // With no connection, the rank shows as 999+ and the group falls back to its first
            // tier names.
            Assert.Contains("> LadderViewModel.LadderRank = 999+", output);
            Assert.Contains("> LadderViewModel.CurrentLadderName = Bronze5", output);
            Assert.Contains("> LadderViewModel.NextLadderName = Bronze4", output);
        }

        [Fact]
        public void ABagItemIsSoldForItsPrice()
        {
            // This earlier run puts a pet item in the bag. The free draw costs no gold, so the
            // next run starts at 2000.
            Menu("MainMenuViewModel.PetCommand", "NormalPetGachabox.ClaimCommnad", "LuckDrawViewModel.ConfirmCommand");
            var output = Menu("GameBagViewModel.EnableAllTabCommand", "GameBagManager.BagItemCollectList[0].ClickCommand", "GameBagViewModel.OpenSellDetailCommand",
                "GameBagViewModel.AddSellBagItemCountCommnad", "GameBagViewModel.SellBagItemPrices", "GameBagViewModel.ConfirmSellItemCommand", "PlayerInfo.Gold");
            // The offset 39 is the length of "> GameBagViewModel.SellBagItemPrices = ".
            var price = int.Parse(System.Array.Find(output, l => l.StartsWith("> GameBagViewModel.SellBagItemPrices = ")).Substring(39));
            Assert.True(price > 0);
            // The gold after the sale is the 2000 start plus the shown price, so the price shown
            // is the price paid.
            Assert.Contains("> PlayerInfo.Gold = " + (2000 + price), output);
        }
        [Fact]
        public void AnEndlessRunNeedsItsHeartsAndStartsOnceTheyAreBought()
        {
            // The power-up bought first is the one that is later spent in the endless run.
            var lines = new List<string> { "GameBagManager.PowerUpItemList[0].BuyCommand", "MainMenuViewModel.EndlessCommand", "wait 2",
                "EndlessModelViewModel.StartEndlessCommand", "wait 1", "EndlessModelViewModel.CanStartEndless", "MainMenuViewModel.ShopCommand",
                "ShopViewModel.HeartPageCommand" };
            // The heart item is bought five times before the endless run is started again.
            lines.AddRange(System.Linq.Enumerable.Repeat("ShopViewModel.ShopHeartItemList[0].BuyCommand", 5));
            lines.AddRange(new[] { "ShopViewModel.BackCommand", "MainMenuViewModel.EndlessCommand", "wait 2", "EndlessModelViewModel.ConsumePropList[0].SelectedCommand",
                "EndlessModelViewModel.StartEndlessCommand", "wait 1", "EndlessModelViewModel.FlyCommand", "wait 3", "ItemEffectManager.CurrentDisplayEffectList[0]",
                "InGamePowerUpShop.ItemList[0].OwnCount" });
            var output = Menu(lines.ToArray());
            Assert.Contains("> EndlessModelViewModel.CanStartEndless = True", output);
            Assert.Contains(output, l => l.Contains("level begin") && l.Contains("EndlessLevel"));
            // The Boost bought before is offered, used as the run starts and spent.
            Assert.Contains("> ItemEffectManager.CurrentDisplayEffectList[0] = BoostPlayerStateEffect(Clone) (PlayerStateEffect)", output);
            // The single bought power-up is used up by the run, leaving none.
            Assert.Contains("> InGamePowerUpShop.ItemList[0].OwnCount = 0", output);
        }

        [Fact]
        public void ShopPricesShowTheirAmountAndAnAchievementCardShowsItsNextTiersReward()
        {
            var output = Menu("MainMenuViewModel.ShopCommand", "ShopViewModel.HeartPageCommand", "ShopViewModel.ShopHeartItemList[0].PaymentFormat",
                "ShopViewModel.ShopHeartItemList[0].BuyCommand", "ShopViewModel.BackCommand", "MainMenuViewModel.MissionCommand",
                "MissionViewModel.AchievementCommand", "MissionViewModel.AchievrmentList[0].GetAwardCommand", "MissionViewModel.AchievrmentList[0].RewardCount");
            // The heart item costs 5 diamonds, and its price is shown as the amount followed by
            // the icon name.
            Assert.Contains("> ShopViewModel.ShopHeartItemList[0].PaymentFormat = 5 icon_diamonds", output);
            Assert.Contains("> MissionViewModel.AchievrmentList[0].RewardCount = 500", output);
        }

        [Fact]
        public void TheFinalEvolveShowsItsMoneyPriceAndMechaBackLeavesThePanel()
        {
            var output = Menu("MainMenuViewModel.RoleCommand", "RoleViewModel.EvolutionCommand", "MechaEvolveViewModel.FinalEvolveBtnDesc",
                "MechaEvolveViewModel.FianlEvolveBtnCostIconName", "MechaEvolveViewModel.CloseEvolutionCommand", "RoleViewModel.BackCommand",
                "MainMenuViewModel.ArmorCommand", "MechaViewModel.BackCommand", "MainMenuViewModel.ShopCommand", "ShopViewModel.BackCommand");
            Assert.Contains("> MechaEvolveViewModel.FinalEvolveBtnDesc = 12", output);
            Assert.Contains("> MechaEvolveViewModel.FianlEvolveBtnCostIconName = Icon_money", output);
            int shop = System.Array.IndexOf(output, "> MainMenuViewModel.ShopCommand done");
            int back = System.Array.IndexOf(output, "> ShopViewModel.BackCommand done");
            // The main-menu view must be entered after the shop opens and before its back command
            // finishes. If it is never entered, IndexOf gives -1, which is out of range.
            Assert.InRange(System.Array.IndexOf(output, "Enter view MainMenuPanel", shop), shop, back);
        }

        [Fact]
        public void TheVIPOffersTheVIPBundle()
        {
            var output = Menu("MainMenuViewModel.VIPCommand", "GameStateManager.VipItemModelList[0].PackageAwardList[0].Count");
            // The first VIP level's first award comes in a count of 200.
            Assert.Contains("> GameStateManager.VipItemModelList[0].PackageAwardList[0].Count = 200", output);
        }

        [Fact]
        public void TodaysSignInCellSignsInAndOthersDoNothing()
        {
            var output = Menu("MainMenuViewModel.SignCommand", "SignInViewModel.SignInItemList[1].SignCommand", "PlayerInfo.Gold",
                "SignInViewModel.SignInItemList[0].SignCommand", "PlayerInfo.Gold");
            // Cell 1 is not today's, so its tap leaves the gold at 2000. Only cell 0 adds the
            // 1000.
            Assert.Contains("> PlayerInfo.Gold = 2000", output);
            Assert.Contains("> PlayerInfo.Gold = 3000", output);
        }

        [Fact]
        public void AFragmentGotThisSessionShowsItsDetailsAndSellPrice()
        {
            var output = Menu("MainMenuViewModel.PetCommand", "NormalPetGachabox.ClaimCommnad", "LuckDrawViewModel.ConfirmCommand",
                "GameBagViewModel.EnableAllTabCommand", "GameBagManager.BagItemCollectList[0].ClickCommand", "SelectedBagItemInfo.SellPrices");
            // The item drawn in this same run is in the bag with a sell price of 10.
            Assert.Contains("> SelectedBagItemInfo.SellPrices = 10", output);
        }
    }
}
