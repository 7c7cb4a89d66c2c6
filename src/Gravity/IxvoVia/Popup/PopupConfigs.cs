/*
 * Holds the per-situation popup settings gathered in CKGamePersonal. Most sections share
 * CKPopBaseConfig, which has an enable flag, a finger hint flag and the buy and close button
 * choices. Some sections extend it with star counts, a drop probability or a daily count. The main
 * menu section is a separate type with only an enable flag and a wait time. The CKGamePersonal
 * constructor fills every section with a default object.
 */
using Gravity.IxvoVia;
using Gravity.ExcelSerializer;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// These fields are shared by every section except MainMenuPanel. Each bool defaults to false
    /// and each enum to its zero value until they are set.
    /// </summary>
    public class CKPopBaseConfig
    {
        public bool Enable;
        public bool EnableFinger;
        public PopupBuyButtonType BuyBtn;
        public PopupBuyButtonText BuyBtnText;
        public PopupCloseButtonType CloseBtn;
    }

    /// <summary>
    /// Adds counts for one, two and three stars and a bundle flag on top of the base button
    /// settings.
    /// </summary>
    public class CKPopClearlevelConfig : CKPopBaseConfig
    {
        public int OneStarCount;
        public int TwoStarCount;
        public int ThreeStarCount;
        public bool isPopClearLevelBundle;
    }

    /// <summary>
    /// This class does not derive from CKPopBaseConfig, so it has no button or finger settings.
    /// </summary>
    public class CKPopMianMenuConfig
    {
        public bool Enable;
        public int IndicateWaitTime;
    }

    public class CKPopLevelDropConfig : CKPopBaseConfig
    {
        /// <summary>
        /// Stored as a float. Nothing in this class limits it to the range 0 to 1.
        /// </summary>
        public float ClearLevelBundleProbability;
    }

    public class CKPopVIPConfig : CKPopBaseConfig
    {
        /// <summary>
        /// A per-day count for the VIP popup, kept on top of the base settings.
        /// </summary>
        public int DailyCount;
    }

    public class CKGamePersonal
    {
        [DisplayName("关卡胜利")]
        public CKPopClearlevelConfig ClearLevelSuccess;

        [DisplayName("主界面功能引导")]
        public CKPopMianMenuConfig MainMenuPanel;

        [DisplayName("关卡礼包掉落")]
        public CKPopLevelDropConfig InLevelDrop;

        [DisplayName("宠物界面")]
        public CKPopBaseConfig PetPanel;

        [DisplayName("角色界面")]
        public CKPopBaseConfig RolePanel;

        [DisplayName("会员特权礼包")]
        public CKPopVIPConfig VIPPanel;

        [DisplayName("钻石不足")]
        public CKPopBaseConfig DiamondPanel;

        [DisplayName("金币不足")]
        public CKPopBaseConfig GoldPanel;

        [DisplayName("游戏失败")]
        public CKPopBaseConfig ClearLevelFail;

        [DisplayName("新手引导弹礼包")]
        public CKPopBaseConfig Tutorial;

        [DisplayName("剧情掉落礼盒")]
        public CKPopBaseConfig StoryLevelDrop;

        /// <summary>
        /// Creates every section up front, so a freshly built object has no null section and a
        /// missing entry keeps the default values. Sections declared with a derived type get that
        /// derived type, not the base.
        /// </summary>
        public CKGamePersonal()
        {
            ClearLevelSuccess = new CKPopClearlevelConfig();
            MainMenuPanel = new CKPopMianMenuConfig();
            InLevelDrop = new CKPopLevelDropConfig();
            PetPanel = new CKPopBaseConfig();
            RolePanel = new CKPopBaseConfig();
            VIPPanel = new CKPopVIPConfig();
            DiamondPanel = new CKPopBaseConfig();
            GoldPanel = new CKPopBaseConfig();
            ClearLevelFail = new CKPopBaseConfig();
            Tutorial = new CKPopBaseConfig();
            StoryLevelDrop = new CKPopBaseConfig();
        }
    }
}
