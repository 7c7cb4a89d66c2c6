/*
 * Fragment model used as selectable pet food. The add and decrease commands move
 * CurrentSelectCount between zero and the owned count. Adding is guarded by ownership,
 * selectability, max-level and lock checks, and each failing check shows a toast and stops. A
 * change to a positive selection raises DisableMask and fires SelectedSuccessEvent, and ExpData
 * exposes the experience the fragment provides.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;

public class PetFoodItemModel : FragmentItemModel
{
    int currentSelectCount = 0;
    bool isLock = false;
    bool itemIsMaxLevel = false;
    bool isPetMaxLevel = false;
    BooleanEvent fxEvent = new BooleanEvent();
    BooleanEvent selectedSuccessEvent = new BooleanEvent();
    /// <summary>
    /// Optional owner that supplies the ownership and selectability checks; when it is null, those
    /// two checks are skipped.
    /// </summary>
    ISelectCondition selectCondition = null;

    public PetFoodItemModel(FragmentItemData data, ISelectCondition conditionOwner) : base(data)
    {
        AddCountCommand = new RelayCommand(AddCount);
        DecreaseCountCommand = new RelayCommand(DecreaseCount);
        selectCondition = conditionOwner;
    }

    public BooleanEvent FxEvent
    {
        get { return fxEvent; }
        set { SetProperty(ref fxEvent, value); }
    }

    public bool IsLock
    {
        get { return isLock; }
        set { SetProperty(ref isLock, value); }
    }

    public bool ItemIsMaxLevel
    {
        get { return itemIsMaxLevel; }
        // This setter raises no change; the flag only gates AddCount.
        set { itemIsMaxLevel = value; }
    }

    public int CurrentSelectCount
    {
        get { return currentSelectCount; }
        set
        {
            // Side effects run only when SetProperty reports a real change. Going from 1 to 2
            // fires the success event, while going from 1 to 0 raises DisableMask but fires no
            // event.
            if (SetProperty(ref currentSelectCount, value))
            {
                NotifyPropertyChanged("DisableMask");
                if (DisableMask)
                {
                    selectedSuccessEvent.Invoke(true);
                }
            }
        }
    }

    public bool DisableMask
    {
        get
        {
            return CurrentSelectCount > 0;
        }
    }

    public ExpProvideData ExpData
    {
        get
        {
            return nestFragmentItemData.ExpProvideData;
        }
    }

    public BooleanEvent SelectedSuccessEvent
    {
        get { return selectedSuccessEvent; }
        set { SetProperty(ref selectedSuccessEvent, value); }
    }

    public ICommand AddCountCommand { get; private set; }
    public ICommand DecreaseCountCommand { get; private set; }

    private void AddCount()
    {
        // The checks run in order: ownership, selectability, item max level, lock, then stock. The
        // first one that fails shows its message and returns.
        if (selectCondition != null && !selectCondition.CheckIsOwn())
        {
            InstanceManager.Instance.toast.ShowGeneralText("未获得该宠物");
            return;
        }

        if (selectCondition != null && !selectCondition.CheckCanSelect())
        {
            InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetMaxLevel"));
            return;
        }

        if (itemIsMaxLevel)
        {
            InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetIsMaxLevelForAddFragment"));
            return;
        }

        if (IsLock)
        {
            InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetIsLockForAddFragment"));
            return;
        }
        // With none owned, it opens the collect-fragment box instead of selecting.
        if (Count <= 0)
        {
            InstanceManager.Instance.collectFragment.OpenCollectFragmentMessageBox(nestFragmentItemData.ItemID);
            return;
        }

        PlayConfirmAudio();
        // The selection is capped at Count. With 3 owned and 3 selected, the value stays 3, so the
        // setter sees no change, though the sound still plays.
        CurrentSelectCount = Math.Min(Count, CurrentSelectCount + 1); 
    }

    private void DecreaseCount()
    {
        // A locked item cannot be deselected, and no message is shown.
        if (IsLock)
        {
            return;
        }

        PlayExitAudio();

        // The selection never goes below zero; at zero the setter sees no change.
        CurrentSelectCount = Math.Max(0, CurrentSelectCount - 1);
    }
    private void PlayConfirmAudio()
    {
        // The sound plays only when the audio manager instance exists.
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
}
