using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IxvoVia.Tests
{
    // The in-level jobs, played from the start: story level 1 from the map, or an endless run.
    public class LevelJobTests : GameTest
    {
        /// <summary>
        /// The 30 s wait lets the startup tasks finish before the menu is used.
        /// </summary>
        static readonly string[] StoryLevel =
        {
            "SplashSceneController.ContinueCommand", "wait 30", "MainMenuViewModel.StoryNodeCommand", "ChapterA.SelectCommand",
            "GameStateManager.LevelNodeList[0].ClickLevelNode", "LevelBeginViewModel.StartStoryLevelCommand", "LevelBeginViewModel.FlyCommand",
        };

        // Some 15 s in, the level's package pops its reward box and holds the run; the box's close lets it run on.
        static readonly string[] PastThePackage = { "wait 15.5", "ClearLevelViewModel.ExitCommand" };

        /// <summary>
        /// Each call is a fresh game process on this test's save.
        /// </summary>
        string[] InStoryLevel(params string[] lines)
        {
            return Play(StoryLevel.Concat(lines).ToArray());
        }

        static int Number(string[] output, string path)
        {
            // This takes the last answer for the path and throws if there is none. The offset of
            // path.Length + 5 is the same as in Read.
            return int.Parse(output.Last(l => l.StartsWith("> " + path + " = ")).Substring(path.Length + 5));
        }

        [Fact]
        public void AStoryRunPopsItsPackageHintsTheRuneCountsItAndStopsInTheGoalChunk()
        {
            var output = InStoryLevel("wait 15.5", "MessageBoxManager.CurrentMessageBox", "GameDataModel.Distance", "ClearLevelViewModel.ClaimCommand", "wait 1",
                "MessageBoxManager.CurrentMessageBox", "GameDataModel.Distance", "ClearLevelBundleViewModel.ExitCommand", "wait 7.5",
                "InputGuiderHint.EnableTutorialHintDesc", "InputGuiderHint.HintDesc", "wait 4", "InputGuiderHint.EnableTutorialHintDesc",
                "TaskViewModel.taskModelDictionary[CollectRunes].CurrentDoneProgress", "GameDataModel.currentPackageCount", "wait 10");
            // The package's reward box, then its bundle (money, unpaid), hold the run; the bundle's close lets it run on.
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = ClearLevelMessagebox", output);
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = ClearLevelBundleMessagebox", output);
            // The distance read under both boxes is one value, so the run was held.
            Assert.Single(output.Where(l => l.StartsWith("> GameDataModel.Distance = ")).Distinct());
            Assert.Contains("> InputGuiderHint.EnableTutorialHintDesc = True", output);
            Assert.Contains("> InputGuiderHint.HintDesc = Collect energy runes to charge your skill", output);
            Assert.Contains("> InputGuiderHint.EnableTutorialHintDesc = False", output);
            Assert.Contains("> TaskViewModel.taskModelDictionary[CollectRunes].CurrentDoneProgress = 1", output);
            Assert.Contains("> GameDataModel.currentPackageCount = 1", output);
            Assert.Contains("[DataEye] level complete 1", output);
            Assert.DoesNotContain(output, l => l.Contains("not registered") || l.Contains("Current spline is ended"));
        }

        [Fact]
        public void TheSkillPreviewCreatesItsEnemiesDeathFx()
        {
            // The attack preview's shots hit the middle enemy, whose 10 HP go down one a hit, and it dies.
            var output = Play("SplashSceneController.ContinueCommand", "wait 30", "MainMenuViewModel.RoleCommand", "RoleViewModel.SkillPreviewCommand", "wait 2",
                "MessageBoxManager.NoCommand", "RoleViewModel.AttackPreviewCommand", "wait 4");
            // The output is split at the attack preview's acknowledgement. Before it, the skill
            // preview killed three enemies.
            int attack = System.Array.IndexOf(output, "> RoleViewModel.AttackPreviewCommand done");
            Assert.Equal(3, output.Take(attack).Count(l => l == "CreateFx EnemyDeadFx"));
            // The 10 hits match the enemy's 10 HP, one for each hit, then one death.
            Assert.Equal(10, output.Skip(attack).Count(l => l == "CreateFx HurtFx"));
            Assert.Equal(1, output.Skip(attack).Count(l => l == "CreateFx EnemyDeadFx"));
            Assert.DoesNotContain(output, l => l.Contains("not registered"));
        }

        [Fact]
        public void TheCoinsOfTheCentreLaneAreMissedAfterASwipeToTheLeftLane()
        {
            var stay = InStoryLevel("wait 23", "GameDataModel.GoldNumber");
            // The swipe comes at 3 s and the read 20 s later, so both runs read the gold at 23 s.
            var swipe = InStoryLevel("wait 3", "swipe left", "wait 20", "GameDataModel.GoldNumber");
            Assert.True(Number(stay, "GameDataModel.GoldNumber") > 0);
            Assert.True(Number(swipe, "GameDataModel.GoldNumber") < Number(stay, "GameDataModel.GoldNumber"));
        }

        [Fact]
        public void PauseStopsTheRunAndResumeGoesOn()
        {
            string[] output;
            using (var game = EndlessRun())
            {
                // Once the treasure chunk's hint, which held the run, is closed.
                Answering(game, 60);
                // The two distance reads 3 s apart while paused must be equal.
                game.Type("click TutorialItemHint/CloseButton", "GameResumeViewModel.PauseCommand", "GameDataModel.Distance", "wait 3",
                    "GameDataModel.Distance", "GameResumeViewModel.ResumeCommand");
                Answering(game, 6);
                game.Type("GameDataModel.Distance");
                output = game.Quit();
            }
            // 27 is the length of "> GameDataModel.Distance = " (2 + 22 + 3).
            var distances = output.Where(l => l.StartsWith("> GameDataModel.Distance = ")).Select(l => int.Parse(l.Substring(27))).ToList();
            Assert.Contains("> click TutorialItemHint/CloseButton done", output);
            Assert.Equal(distances[0], distances[1]);
            Assert.True(distances[2] > distances[1]);
        }

        [Fact]
        public void AnEndlessRunLaysItsChunksUpToTheBossAndOnPastIt()
        {
            string[] output;
            string fight, treasures;
            using (var game = EndlessRun())
            {
                Answering(game, 60);
                // The two distance reads 2 s apart come before the hint's close, so they must
                // match while it holds the run.
                game.Type("GameDataModel.TreasureCount", "GameDataModel.Distance", "wait 2", "GameDataModel.Distance", "click TutorialItemHint/CloseButton");
                // The first letters of True and False read in turn: the HP shown once, then hidden
                // for 15 reads.
                fight = Answering(game, 300, "BossBattleController.EnableBossHP", "TF{15}");
                // This stops at the first value read that starts with "3". The EndsWith check then
                // proves that it came before time ran out.
                treasures = Answering(game, 60, "GameDataModel.TreasureCount", "3");
                game.Type("GameDataModel.Distance");
                output = game.Quit();
            }
            // The treasure chunk's chest (the first run starts with one) and its hint, which holds the run until closed.
            Assert.Contains("> GameDataModel.TreasureCount = 2", output);
            var held = output.Where(l => l.StartsWith("> GameDataModel.Distance = ")).Take(2).Distinct();
            Assert.Single(held);
            Assert.Contains("> click TutorialItemHint/CloseButton done", output);
            // The boss's chunk, its fight (the HP shown) to its end; then the normal chunks again, with a treasure chunk soon after.
            Assert.Matches("TF{15}", fight);
            Assert.EndsWith("3", treasures);
            Assert.True(Number(output, "GameDataModel.Distance") > 600);
            Assert.DoesNotContain(output, l => l.Contains("not registered"));
        }

        // An endless run from the start, after buying the hearts it takes.
        Game EndlessRun()
        {
            // The caller owns the game and must dispose it.
            var game = new Game(saveFolder);
            game.Type("SplashSceneController.ContinueCommand", "wait 30", "MainMenuViewModel.ShopCommand", "ShopViewModel.HeartPageCommand");
            // Five buys give the hearts that the endless run takes.
            game.Type(Enumerable.Repeat("ShopViewModel.ShopHeartItemList[0].BuyCommand", 5).ToArray());
            game.Type("ShopViewModel.BackCommand", "MainMenuViewModel.EndlessCommand", "wait 2", "EndlessModelViewModel.StartEndlessCommand",
                "EndlessModelViewModel.FlyCommand");
            return game;
        }

        // Runs this much game time as a player who answers the dash enemies' counters: reads the swipe that the counter's
        // hint asks for and swipes it (a missed counter kills). Given a label, it reads it too between the counters (and
        // closes, once in five reads, an in-level hint that holds the run): gives the first letter of each value read, and
        // stops once they match the pattern, or when the label is gone.
        static string Answering(Game game, float seconds, string label = null, string pattern = null)
        {
            var shown = string.Empty;
            // time counts passes, not the game's clock: 0.5 for a pass that does nothing, and 1
            // for a pass that swipes or reads the label.
            for (float time = 0f; time < seconds; time += 0.5f)
            {
                var wanted = game.Read("CounterController.CurrentWantedUserInput");
                if (wanted != null && wanted != "None")
                {
                    // A wanted input such as "Left" is typed as "swipe left".
                    game.Type("swipe " + wanted.ToLowerInvariant());
                    time += 0.5f;
                }
                else if (label != null)
                {
                    // This is true with 4, 9, 14… letters shown, so a close comes before the 5th,
                    // 10th, 15th… read.
                    if (shown.Length % 5 == 4)
                    {
                        game.Type("click TutorialItemHint/CloseButton");
                    }
                    var value = game.Read(label);
                    // The letter is added before the match, and the pattern is not anchored, so it
                    // may match anywhere in what was read.
                    if (value == null || Regex.IsMatch(shown += value.Substring(0, 1), pattern))
                    {
                        break;
                    }
                    time += 0.5f;
                }
            }
            return shown;
        }

        [Fact]
        public void ASlideKillsTheEnemyItMeets()
        {
            var output = InStoryLevel(PastThePackage.Concat(new[] { "wait 2", "swipe down", "swipe down", "swipe down", "swipe down", "wait 2", "GameDataModel.Score" }).ToArray());
            Assert.DoesNotContain(output, l => l.Contains("Exception"));
            Assert.True(Number(output, "GameDataModel.Score") > 0);
        }

        [Fact]
        public void AnEnemyStrikesThePlayerForItsDamage()
        {
            // One strike lands by 5 s past the package.
            var output = InStoryLevel(PastThePackage.Concat(new[] { "wait 5", "PlayerAttrModel.HP" }).ToArray());
            Assert.Contains("> PlayerAttrModel.HP = 90", output);
        }

        [Fact]
        public void TheBossesFightInTurnAndTheFireBossBacksOffAfterTheCounterAndComesBack()
        {
            string shown;
            string[] output;
            using (var game = EndlessRun())
            {
                Answering(game, 60);
                game.Type("click TutorialItemHint/CloseButton");
                // The first fight, at least 20 reads without the HP, and then a second fight that
                // ends with 15 hidden reads.
                shown = Answering(game, 600, "BossBattleController.EnableBossHP", "TF{20,}.*TF{15}");
                output = game.Quit();
            }
            // A boss's HP shows while it fights, not while the fire boss rests after its escape; the two bosses (in either
            // order) fight some 600 m apart, and the second fight ends as the first.
            Assert.Matches("TF{1,12}T", shown);
            Assert.Matches("TF{20,}.*TF{15}", shown);
            Assert.DoesNotContain(output, l => l.Contains("Exception"));
        }

        [Fact]
        public void TheInLevelShopOpensItsDialogWhenNoPowerUpIsOwnedAndItsOKOpensThePackage()
        {
            // The selection's dialog holds the run, so the two distances 2 s apart must be equal.
            var output = InStoryLevel("wait 3", "InGamePowerUpShop.ItemList[0].SelectCommand", "GameDataModel.Distance", "wait 2", "GameDataModel.Distance",
                "click OK", "MessageBoxManager.CurrentMessageBox");
            Assert.DoesNotContain(output, l => l.Contains("Exception"));
            var distances = output.Where(l => l.StartsWith("> GameDataModel.Distance = ")).ToList();
            Assert.Equal(distances[0], distances[1]);
            Assert.Contains("> MessageBoxManager.CurrentMessageBox = ClearLevelBundleMessagebox", output);
        }

        [Fact]
        public void TheMechaRunesWeaponSkillIsTakenByATapOnceItsKillIsMade()
        {
            // RedDragonMecha's rune (KillEnemyInvincibleCount 1), unlocked by the runes' final upgrade (100 diamonds).
            string[] rune = { "MainMenuViewModel.ArmorCommand", "MechaViewModel.UpgradeCommand", "MechaViewModel.UpgradeCommand", "MechaViewModel.OpenRunesCommand",
                "MechaRunesViewModel.FinalUpgradeCommand", "MechaRunesViewModel.CloseRunesCommand", "MechaViewModel.BackCommand" };
            // The first enemy is killed some 4 s past the package. Both runs play on one save: the one without the rune first.
            var tap = PastThePackage.Concat(new[] { "wait 4", "tap", "TaskViewModel.taskModelDictionary[UseSkillTimes].CurrentDoneProgress",
                "ItemEffectManager.CurrentDisplayEffectList[0].EffectName" });
            var without = InStoryLevel(tap.ToArray());
            // The rune's purchase goes after the splash and the 30 s wait, and before the story
            // level is opened.
            var with = Play(StoryLevel.Take(2).Concat(rune).Concat(StoryLevel.Skip(2)).Concat(tap).ToArray());
            Assert.Equal(1, Number(with, "TaskViewModel.taskModelDictionary[UseSkillTimes].CurrentDoneProgress"));
            Assert.Contains("> ItemEffectManager.CurrentDisplayEffectList[0].EffectName = InvinciblePlayerStateEffect", with);
            Assert.Equal(0, Number(without, "TaskViewModel.taskModelDictionary[UseSkillTimes].CurrentDoneProgress"));
            Assert.Contains("> not found: ItemEffectManager.CurrentDisplayEffectList[0].EffectName", without);
            // The runes at their top level still name the stone of their level (the menu's red points read it as it closes).
            Assert.DoesNotContain(with, l => l.Contains("Exception"));
        }

        [Fact]
        public void AnEndlessRunEndsWhenTheDashEnemysCounterIsMissedAndAddsItsScoreAndCoins()
        {
            using (var game = EndlessRun())
            {
                // The gold is read before the run ends, as the base for the coin check.
                long gold = long.Parse(game.Read("PlayerInfo.Gold"));
                // The player answers nothing; the in-level hints are closed. The run ends at the first dash enemy (one in
                // each round of the six chunks), or at a later one when a shield took the blow (past the boss, some 7 min).
                for (int i = 0; i < 90 && game.Read("screen") != "TreasureBoxPanel"; i++)
                {
                    game.Type("wait 10", "click TutorialItemHint/CloseButton");
                }
                // The box is declined, and 5 s more reach the statistics screen.
                game.Type("MessageBoxManager.NoCommand", "wait 5");
                Assert.Equal("EndlessStatisticPanel", game.Read("screen"));
                long score = long.Parse(game.Read("EndlessStatisticViewModel.Score"));
                long coin = long.Parse(game.Read("EndlessStatisticViewModel.Coin"));
                Assert.True(score > 0 && coin > 0);
                // Each test starts on a fresh save, so this run's score is the best score.
                Assert.Equal(score.ToString(), game.Read("PlayerInfo.BestScore"));
                // The gold grows by exactly the coins of the run.
                Assert.Equal(gold + coin, long.Parse(game.Read("PlayerInfo.Gold")));
            }
        }
    }
}
