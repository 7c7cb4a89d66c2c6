using UnityEngine;


/// <summary>
/// Values are implicit; blank lines and doc comments do not reset numbering, so CoinFly is 5, right
/// after CoinBigGold at 4.
/// </summary>
public enum CollectableGPEType
{
    CoinIron,//铁币
    CoinSilver,//银币
    CoinGold,//金币
    Energy,//能量
    CoinBigGold,//大金币


    CoinFly,//飞行金币
    Diamond,//钻石
    ScoreSmall1,
    ScoreSmall2,
    ScoreSmall3,
    ScoreSmall4,

    ScoreMedium1,
    ScoreMedium2,
    ScoreMedium3,
    ScoreMedium4,
    ScoreFly,

    CoinDoll,
    /// <summary>
    /// 治疗道具
    /// </summary>
    ItemHP,
    /// <summary>
    /// 磁铁
    /// </summary>
    ItemMagnet,
    /// <summary>
    /// 倒行道具
    /// </summary>
    ItemRevert,
    /// <summary>
    /// 防御道具
    /// </summary>
    ItemDef,
    ItemRush,
    ItemDouble,
    ItemChange,
    ItemGold,

    ItemStamp,//印章
    Treasure,//宝箱
    FlyKey,//飞行钥匙


    ItemGaint,//巨人
    ItemDriving,//驾驶扭蛋

}

//通用攻击类型
public enum GenericAttackType
{
    /// <summary>
    /// None is 0, so an unset GenericAttackType reads as None.
    /// </summary>
    None,
    PlayerSlide,//滑铲
    PlayerAirAttack,//空中攻击
    PlayerSkill,//普通技能
    PlayerSpecialSkill,//关键技能
    PlayerImpact,//冲锋
    PlayerQTE,//QTE攻击

    PlayerBoost,//玩家Boost
    EnemyCollideAttack,//敌人的碰撞攻击
    GPEBombAttack,//Gpe爆炸   
    GPENormalAttack,//Gpe普通攻击
    EnemyJumpAttack,//敌人跳跃攻击

    BossBullet,//Boss流弹
    HuntingCar,//追车

    LeftSliceAttack,//左切割攻击
    RightSliceAttack,//右切割攻击
    /// <summary>
    /// 撞击性的加速攻击,攻击完以后玩家就完全脱离管控
    /// </summary>
    AccelerationAttack,
    /// <summary>
    /// 敌人反击
    /// </summary>
    EnemyCounter,
    /// <summary>
    /// 敌人炸 弹攻击
    /// </summary>
    EnemyBombAttack,
}
