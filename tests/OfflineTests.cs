using Xunit;

namespace IxvoVia.Tests
{
    public class OfflineTests : GameTest
    {
        /// <summary>
        /// Every script starts from the splash screen.
        /// </summary>
        const string Start = "SplashSceneController.ContinueCommand";
        /// <summary>
        /// Each buy of this power-up costs 500 gold.
        /// </summary>
        const string BuyPowerUp = "GameBagManager.PowerUpItemList[0].BuyCommand";

        [Fact]
        public void TheStartReachesTheMainMenuOfflineWithANewAccount()
        {
            var output = Play(Start, "wait 30", "MainMenuViewModel.ShopCommand", "PlayerInfo.Gold", "PlayerInfo.Diamond", "PlayerInfo.StaminaString");
            Assert.Contains("> MainMenuViewModel.ShopCommand done", output);
            Assert.Contains("> PlayerInfo.Gold = 2000", output);
            Assert.Contains("> PlayerInfo.Diamond = 100", output);
            Assert.Contains("> PlayerInfo.StaminaString = 5/5", output);
        }

        [Fact]
        public void ASecondStartReadsTheSameAccountBack()
        {
            var first = Play(Start, "wait 30", BuyPowerUp, "PlayerInfo.Gold");
            // One power-up at 500 takes the 2000 starting gold down to 1500.
            Assert.Contains("> PlayerInfo.Gold = 1500", first);
            // A second Play with no buy reads back the gold and the power-up kept by the first.
            var second = Play(Start, "wait 30", "PlayerInfo.Gold", "GameBagManager.PowerUpItemList[0].OwnCount");
            Assert.Contains("> PlayerInfo.Gold = 1500", second);
            Assert.Contains("> GameBagManager.PowerUpItemList[0].OwnCount = 1", second);
        }

        [Fact]
        public void BuyingWithTooLittleGoldAnswersItsFailureAndChangesNothing()
        {
            // Four buys at 500 spend all 2000 gold. The fifth buy has too little gold to go
            // through.
            var output = Play(Start, "wait 30", BuyPowerUp, BuyPowerUp, BuyPowerUp, BuyPowerUp, "PlayerInfo.Gold", "ShopViewModel.PageType",
                BuyPowerUp, "PlayerInfo.Gold", "GameBagManager.PowerUpItemList[0].OwnCount", "ShopViewModel.PageType");
            // Gold reads 0 both before and after the fifth buy, and exactly twice, so the failed
            // buy took nothing.
            Assert.Equal(2, System.Array.FindAll(output, l => l == "> PlayerInfo.Gold = 0").Length);
            // Only the four paid buys are owned, so the failed one added none.
            Assert.Contains("> GameBagManager.PowerUpItemList[0].OwnCount = 4", output);
            // The failure answer: the shop opens on its gold page.
            Assert.Equal("> ShopViewModel.PageType = ShopGold", System.Array.FindLast(output, l => l.StartsWith("> ShopViewModel.PageType")));
        }
    }
}
