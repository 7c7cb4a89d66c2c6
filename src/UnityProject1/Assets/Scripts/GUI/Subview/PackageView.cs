/*
 * Wraps either a shop power-up or a package item for the in-game bar, with isPackage choosing
 * which cast the properties use. Only power-ups have counts: the power-up constructor forwards the
 * item's OwnCount changes as OwnCount and EnableCount, while packages report 0 and show the
 * flashing effect. SelectCommand uses one power-up when it is owned and allowed; otherwise it
 * offers a bundle popup that pauses and resumes play through the enter and exit actions.
 */
#region

using System;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using UnityEngine.UI;

#endregion

/// <summary>
/// 包的ViewModel
/// </summary>
public class InGamePowerUpModel : BindableObject
{
    public InGamePowerUpModel(GameShopPowerUpItemModel data, Action enter, Action exit)
    {
        nestItemData = data;
        isPackage = false;
        SelectCommand = new RelayCommand(SelectItem, null);
        data.PropertyChanged += data_PropertyChanged;
        EnterAction = enter;
        ExitAction = exit;
    }

    public InGamePowerUpModel(GamePackageItemModel data, Action enter, Action exit)
    {
        nestItemData = data;
        isPackage = true;
        SelectCommand = new RelayCommand(SelectItem, null);
        EnterAction = enter;
        ExitAction = exit;
        EnableFx = true;
    }

    /// <summary>
    /// EnableCount is re-raised too because it is computed from OwnCount and has no field of its
    /// own.
    /// </summary>
    private void data_PropertyChanged(object arg1, string arg2)
    {
        if (arg2 == "OwnCount")
        {
            NotifyPropertyChanged("OwnCount");
            NotifyPropertyChanged("EnableCount");
        }
    }
    
    internal bool isPackage;
    private Action EnterAction;
    private Action ExitAction;

    private bool enableHand;
    private bool enableFx;

    /// <summary>
    /// 是否显示手的引导图
    /// </summary>
    public bool EnableHand
    {
        get { return enableHand; }
        set
        {
            SetProperty(ref enableHand, value, "EnableHand");
        }
    }

    /// <summary>
    /// 是否启用闪烁特效
    /// </summary>
    public bool EnableFx
    {
        get { return enableFx; }
        set
        {
            SetProperty(ref enableFx, value, "EnableFx");
        }
    }

    // 为了Package准备的
    private GameShopItemModel nestItemData;

    public bool EnableCount
    {
        get
        {
            return isPackage == false && OwnCount > 0;
        }
    }

    public string IconName
    {
        get
        {
            if (isPackage)
            {
                return (nestItemData as GamePackageItemModel).IconName;
            }
            else
            {
                return (nestItemData as GameShopPowerUpItemModel).IconName;
            }
        }
    }

    public int OwnCount
    {
        get
        {
            if (isPackage == false)
            {
                return (nestItemData as GameShopPowerUpItemModel).OwnCount;
            }
            return 0;
        }
    }


    #region Command


    public ICommand SelectCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Any tap hides the hand guide. Packages always fall through to the dialog because their
    /// OwnCount is 0.
    /// </summary>
    private void SelectItem()
    {
        EnableHand = false;
        if (isPackage == false && OwnCount > 0)
        {
            // A power-up whose ability cannot run in the current state is ignored silently,
            // without being used and without the dialog.
            bool isVaild = ItemEffectManager.Instance.CheckStateValid((nestItemData as GameShopPowerUpItemModel).NestPowerUpItemData.AbilityType);
            if (isVaild == false)
            {
                return;
            }
            var element = nestItemData as GameShopPowerUpItemModel;
            // Removes one from the bag, applies the effect, and reports the remaining count to the
            // service as OwnCount minus 1.
            BagManager.Instance.UsePowerUpItem(element, 1);
            GamePropManager.Instance.UseProp(element);
            ServiceProviderManager.Instance.ConsumeEquipment(element.ItemID, element.OwnCount - 1);
        }
        else
        {
            LocalMode.Instance.ShowDialog("提示", "道具不足！",
                () =>
                {
                    PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.ClearLevelBundle,
                        EnterAction, ExitAction);
                }, null);
            return;
        }
    } 
    #endregion
}
