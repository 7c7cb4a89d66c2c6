/*
 * Binding source for toast popups: a general text message, a level-up popup, and a fighting-power
 * change effect. ShowFighting does not play right away. It stores a closure in fightingPending,
 * which Update runs every frame while enableFighting is true. When the value has changed, the
 * closure blocks further runs, fills in the delta text and arrow, and fires AttackPopEvent;
 * FightingCommand, bound to the end of the effect, re-enables it. Start enables fighting, creates
 * the command, registers "ToastViewModel" and asks BagManager to update fighting power.
 */
using UnityEngine;
using System;
using Gravity.DataBinding;
using Gravity.IxvoVia;

/// <summary>
/// 吐食提示ViewModel
/// </summary>
public class ToastViewModel : BindableMonoBehaviour
{
    public bool IsFightingToast
    {
        get { return isFightingToast; }
        set { SetProperty(ref isFightingToast, value,"IsFightingToast"); }
    }

    // 战斗力值
    public string AttackText
    {
        get { return attackText; }
        set { SetProperty(ref attackText, value, "AttackText"); }
    }

    // 战斗力增加或减少量
    public string AttackDeltaText
    {
        get { return attackDeltaText; }
        set { SetProperty(ref attackDeltaText, value, "AttackDeltaText"); }
    }

    // 添加吐食事件
    private BooleanEvent attackPopEvent = new BooleanEvent();
    public BooleanEvent AttackPopEvent
    {
        get { return attackPopEvent; }
        set { SetProperty(ref attackPopEvent, value, "AttackPopEvent"); }
    }

    // 设置箭头是否朝上
    public bool IsUpArrow
    {
        get { return isUpArrow; }
        set { SetProperty(ref isUpArrow, value,"IsUpArrow"); }
    }

    // 添加吐食事件
    private BooleanEvent generalPopEvent = new BooleanEvent();
    public BooleanEvent GeneralPopEvent
    {
        get { return generalPopEvent; }
        set { SetProperty(ref generalPopEvent, value, "GeneralPopEvent"); }
    }

    // 添加吐食事件
    private BooleanEvent levelUpgradeEvent = new BooleanEvent();
    public BooleanEvent LevelUpgradeEvent
    {
        get { return levelUpgradeEvent; }
        set { SetProperty(ref levelUpgradeEvent, value, "LevelUpgradeEvent"); }
    }

    // 数目文本
    public string GeneralText
    {
        get { return generalText; }
        set { SetProperty(ref generalText, value, "GeneralText"); }
    }

    // 战斗力特效播放结束的命令
    public ICommand FightingCommand
    {
        get { return fightingCommand; }
        set { SetProperty(ref fightingCommand, value, "FightingCommand"); }
    }

    // 记录前一个战斗力
    int preAttack = 0;
    string attackText;
    string attackDeltaText;
    Action fightingPending;
    bool enableFighting;

    // 设置箭头
    bool isUpArrow;

    //是否是打斗时的提示框
    bool isFightingToast;

    // 数目文本
    string generalText;

    //播放战斗力特效结束调用
    ICommand fightingCommand;

    // 绑定数据
    const string BindingName = "ToastViewModel";

    #region MonoBehaviour Method
    void Start()
    {
        enableFighting = true;

        // 初始化命令
        FightingCommand = new RelayCommand(EndFightingPlay);

        // Bind to UI
        BindUtility.AddSource(this, BindingName);
        BagManager.Instance.UpdateFighting();
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    void Update()
    {
        // The closure stays set after it runs. Later runs return early because preAttack then
        // equals attack, until ShowFighting stores a new closure.
        if (enableFighting && fightingPending != null)
            fightingPending();
    }
    #endregion

    //显示战斗力特效
    public void ShowFighting(int attack)
    {
        fightingPending = () =>
            {
                // 初始化失败，坐等刷新
                if (preAttack == 0)
                {
                    preAttack = attack;
                    return;
                }

                // 和上一次的战斗力比对
                int delta = attack - preAttack;

                if (delta == 0)
                    return;

                // Stops Update from running the closure until FightingCommand calls
                // EndFightingPlay.
                enableFighting = false;

                // 强制隐藏动画（动画为ture的时候无法播放新动画）
                attackPopEvent.Invoke(false);

                if (delta > 0)
                {
                    // For example, going from 100 to 130 gives "+30" with an up arrow, and going
                    // from 100 to 90 gives -10 wrapped in red rich-text tags with a down arrow.
                    // The minus sign comes from the number itself.
                    AttackDeltaText = String.Format("+{0}", delta);
                    IsUpArrow = true;
                }
                else
                {
                    AttackDeltaText = String.Format("<color=red>{0}</color>", delta);
                    IsUpArrow = false;
                }

                // 设置战斗力数值
                AttackText = attack.ToString();
                attackPopEvent.Invoke(true);
                // Updated last so the next comparison starts from the value just shown.
                preAttack = attack;
            };
    }

    //结束战斗力特效播放
    void EndFightingPlay()
    {
        enableFighting = true;
    }

    //显示一般提示
    public void ShowGeneralText(string text)
    {
        // Null or empty text is ignored and no popup fires.
        if (String.IsNullOrEmpty(text))
            return;
        // 显示文本
        GeneralText = text;
        generalPopEvent.Invoke(true);
    }

    //显示等级提升
    public void ShowLevelUpgrade()
    {
        levelUpgradeEvent.Invoke(true);
    }
}
