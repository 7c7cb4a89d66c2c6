/*
 * Bag view model for a fragment item. Static details such as name, icons and sell price come from
 * a FragmentItemData, while the owned count lives in a FragmentItem message that starts empty and
 * is replaced through SetFragmentItemMsg. When that message's InstanceID or Count changes, the
 * model raises FragmentCount and Count changes and tells BagManager the item ID. The reward-detail
 * command opens the shared item info box and flags pet fragments for their usage text.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System.ComponentModel;
using UnityEngine;
using DevTools;
using System;
using DG.Tweening;

public class FragmentItemModel : BindableObject, IItem, IBagItemCollect
{
    public const string IconFramebg = "icon_bg";
    protected FragmentItemData nestFragmentItemData;
    FragmentItem nestFragmentMsg;
    ICommand gotoCommand;
    ICommand clickCommand;
    ICommand clickIconCommand;
    ICommand showRewardDetailCommand;

    public FragmentItemModel(FragmentItemData fragmentItemData)
    {
        nestFragmentItemData = fragmentItemData;
        nestFragmentMsg = new FragmentItem();
        // The detail command exists from construction, so the icon can be clicked even before a
        // message is set.
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction);
    }

    public FragmentItem NestFragmentMsg
    {
        get { return nestFragmentMsg; }
    }

    public string IconName
    {
        get
        {
            return nestFragmentItemData.IconName;
        }
    }

    public string IconBgName
    {
        get
        {
            return nestFragmentItemData.IconBGName;
        }
    }

    /// <summary>
    /// FragmentCount and Count read the same message count, so both names are always notified
    /// together.
    /// </summary>
    public int FragmentCount
    {
        get { return nestFragmentMsg.Count; }
    }
    #region IFragmentItem interface
    public ItemType ItemType
    {
        get { return ItemType.Fragment; }
    }

    public string ItemID
    {
        get { return nestFragmentItemData.ItemID; }
    }

    public string Name
    {
        get { return nestFragmentItemData.Name; }
    }

    public string Desc
    {
        get { return nestFragmentItemData.Description; }
    }

    public string BagDesc
    {
        get { return nestFragmentItemData.BagDesc; }
    }

    public int Count
    {
        get { return nestFragmentMsg.Count; }
    }

    public bool IsUseGradeIcon
    {
        get { return false; }
    }

    public string GradeImageName
    {
        get { return string.Empty; }
    }

    public string GradeIconName
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Pet fragments get one frame background, and every other fragment type gets the other.
    /// </summary>
    public string FrameBgName
    {
        get
        {
            if (nestFragmentItemData.Type == FragmentType.Pet)
            {
                return "diban-3";
            }
            else
            {
                return "diban-2";
            }
        }
    }

    public int SellPrices
    {
        get
        {
            return nestFragmentItemData.SellPrice;
        }
    }

    /// <summary>
    /// These three setters assign without raising a change, so a view already bound keeps the old
    /// command; only ShowRewardDetailCommand notifies.
    /// </summary>
    public ICommand GotoCommand
    {
        get { return gotoCommand; }
        set
        {
            gotoCommand = value;
        }
    }

    public ICommand ClickCommand
    {
        get { return clickCommand; }
        set
        {
            clickCommand = value;
        }
    }

    public ICommand ClickIconCommand
    {
        get { return clickIconCommand; }
        set
        {
            clickIconCommand = value;
        }
    }

    public ICommand ShowRewardDetailCommand
    {
        get { return showRewardDetailCommand; }
        set { SetProperty(ref showRewardDetailCommand, value); }
    }
    #endregion

    public void SetFragmentItemMsg(FragmentItem msg)
    {
        // A null message is ignored, keeping the current message and its subscription.
        if (msg == null)
            return;

        // Detaching from the old message first stops its later changes from reaching this model.
        nestFragmentMsg.PropertyChanged -= nestFragmentMsg_PropertyChanged;
        nestFragmentMsg = null;
        nestFragmentMsg = msg;
        nestFragmentMsg.PropertyChanged += nestFragmentMsg_PropertyChanged;

        // Raised explicitly because the new message may carry a different count than the old one.
        NotifyPropertyChanged("FragmentCount");
        NotifyPropertyChanged("Count");
        // Assigning through the setter raises a change for ShowRewardDetailCommand.
        ShowRewardDetailCommand = new RelayCommand(ClickIconAction);
    }

    /// <summary>
    /// Returns the model to an empty, detached FragmentItem so the count reads as that default; if
    /// the field is already null, nothing happens.
    /// </summary>
    public void ResetFragmentItemMsg()
    {
        if (nestFragmentMsg != null)
        {
            nestFragmentMsg.PropertyChanged -= nestFragmentMsg_PropertyChanged;
            nestFragmentMsg = null;
            nestFragmentMsg = new FragmentItem();
        }
    }

    void nestFragmentMsg_PropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "InstanceID" || propertyName == "Count")
        {
            NotifyPropertyChanged("FragmentCount");
            NotifyPropertyChanged("Count");

            // If BagManager does not exist yet, only the property notifications are raised.
            if (BagManager.Instance != null)
            {
                BagManager.Instance.FragmentEventInvoke(nestFragmentItemData.ItemID);
            }
        }
    }
    void ClickIconAction()
    {
        // Only pet fragments ask the info box to show its pet usage text.
        bool enablePetUseText = false;
        if (nestFragmentItemData.Type == FragmentType.Pet)
        {
            enablePetUseText = true;
        }

        InstanceManager.Instance.itemInfoViewModel.PopItemInfoMessageBox(IconName, IconBgName, Name, Desc, enablePetUseText);
    }

}
