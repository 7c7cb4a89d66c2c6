/*
 * Event keys: item and level fields, gachabox and VIP actions, bundle buttons, main-screen growth
 * buttons, dragon views and timed gachabox buttons. Values run from 0 in declaration order, and
 * the regions only group the source.
 */
using UnityEngine;

public enum DataEyeEventType
{
    ItemType,//道具类型
    ItemID,//道具ID
    Level,//等级
    StarLevel,//星级
    GachaboxType,//抽取类型
    FreeGachaboxType,//免费魂匣类型
    FreeGachaboxTypeNormalC, //普通秘宝
    PayFreeGachaboxTypeNormalC, //普通秘宝收费
    FreeGachaboxTypePet, //宠物免费
    PayFreeGachaboxTypePet,　　　 //宠物付费

    VIPLevel,
    ClaimVipReward, //领取VIP奖励
    BuyLimitedShopItem,//购买限购物品

    FirstPayment,//首冲

    #region 礼包购买
    /// <summary>
    /// Each bundle has a buy entry and a close entry, listed as adjacent pairs.
    /// </summary>
    PetPkg_Buy_Btn,
    PetPkg_Close_Btn,

    VipPkg_Buy_Btn,
    VipPkg_Close_Btn,

    NoobPkg_Buy_Btn,
    NoobPkg_Close_Btn,

    FavorablePkg_Buy_Btn,
    FavorablePkg_Close_Btn,

    ClearLevelPkg_Buy_Btn,
    ClearLevelPkg_Close_Btn,

    DragonPkg_Buy_Btn,
    DragonPkg_Close_Btn,

    HugeDiamond_Buy_Btn,
    HugeDiamond_Close_Btn,

    ClearLevelReward_Buy_Btn,
    ClearLevelReward_Close_Btn,

    MaxClearLevelPkg_Buy_Btn,
    MaxClearLevelPkg_Close_Btn,
    #endregion
    #region 主界面
    Growth_Role_Btn,
    Growth_Mecha_Btn,
    Growth_Pet_Btn,
    Growth_Imprint_Btn,

    Sign_Btn,
    Vip_Btn,
    Mission_Btn,
    #endregion

    #region 龙挑战
    GoldDragon_View_Btn,
    EarthDragon_View_Btn,
    WoodDragon_View_Btn,
    WaterDragon_View_Btn,
    LightDragon_View_Btn,
    #endregion

    #region 定时魂匣
    TimeGachabox_Diamond_Btn,
    TimeGachabox_Gold_Btn,
    /// <summary>
    /// Last member, so adding new ones after it keeps every existing value.
    /// </summary>
    TimeGachabox_Free_Btn
    #endregion

}
