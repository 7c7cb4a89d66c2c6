using System.Linq;
using Gravity.IxvoVia;
using Xunit;

namespace IxvoVia.Tests
{
    public class ConfigTests : GameTest
    {
        [Fact]
        public void TheStartFillsGameDataSetFromTheShippedTables()
        {
            StartGame();
            var data = GameDataSet.Instance;
            var character = data.characterItemDataDictionary.Values.First();
            Assert.NotNull(data.GetCharacterItemUpgradeData(character.ItemID));
            Assert.Same(character, data.GetCharacterItemData(character.Character));
            Assert.Equal(ShopCategory.Currency, data.GetShopItemData(1).Category);
            Assert.True(data.gachaboxDictionary.ContainsKey(GachaboxType.NormalPet));
            // Each lookup here answers only once StartGame has let the loader fill GameDataSet.
            Assert.Equal("Level_1_1", data.GetLevelData(1).SceneName);
        }

        [Fact]
        public void ALadderRankColumnAnswersByRowWithItsDefaultOutsideTheRanges()
        {
            StartGame();
            var column = GameDataSet.Instance.GetLadderGroupData(LadderTournamentGroup.Bronze5).RankRewardColumn;
            // Rows 1 and 3 share the first range and row 4 starts the second. Row 11 gives the
            // column's default.
            Assert.Equal("LadderReward_1", column.GetValue(1));
            Assert.Equal("LadderReward_1", column.GetValue(3));
            Assert.Equal("LadderReward_2", column.GetValue(4));
            Assert.Equal("LadderReward_3", column.GetValue(11));
        }

        [Fact]
        public void AMissingConfigFileTakesTheLoadersErrorPath()
        {
            int finished = 0;
            System.Action onFinish = () => finished++;
            ConfigLoader.ConfigLoadFinish += onFinish;
            try
            {
                var main = BaseSingleton<GameMain>.Instance;
                // This file name is missing, so the load can only fail.
                main.configName = "no-such-config.pbb";
                main.LoadConfig();
                // One second of game time lets the loader's work run and fail.
                IxvoVia.Host.Program.Run(1f);
            }
            finally
            {
                // ConfigLoadFinish is static, so the handler would outlive the test if it were not
                // removed.
                ConfigLoader.ConfigLoadFinish -= onFinish;
            }
            // The finish event is never raised on the error path.
            Assert.Equal(0, finished);
        }
    }
}
