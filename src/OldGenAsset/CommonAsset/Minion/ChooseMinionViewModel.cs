/*
 * Drives a minion selection screen: LoadData fills an observable list from the "MinionData" asset,
 * gives each item a select command, and builds one shared info view model that mirrors whichever
 * item is selected. SelectItem and EquipMinion keep exactly one item selected and at most one
 * equipped by reference comparison across the list, then copy the result into the info model.
 * Start registers both this component and the info model as binding sources and OnDestroy removes
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.DataBinding;


public class ChooseMinionViewModel : BindableMonoBehaviour
{
    public ObservableList<MinionItem> MinionItemList
    {
        get
        {
            return minionItemList;
        }
    }
    public MinionInfoViewModel CurrentMinionInfo
    {
        get
        {
            return currentMinionInfo;
        }
        set
        {
            SetProperty(ref currentMinionInfo, value, "CurrentMinionInfo");
        }
    }

    void Start()
    {
        // LoadData runs first so CurrentMinionInfo exists before it is registered as a source.
        LoadData();

        var bd = BindingManager.Instance;
        bd.AddSource(this, "ChooseMinion");
        bd.AddSource(CurrentMinionInfo, "CurrentMinionInfo");
    }

    void OnDestroy()
    {
        var bd = BindingManager.Instance;
        if(bd != null)
        {
            bd.RemoveSource(this);
            bd.RemoveSource(CurrentMinionInfo);
        }
    }

    public void LoadData()
    {
        MinionData data = DataManager.Instance.Load<MinionData>("MinionData");
        minionItemList = new ObservableList<MinionItem>();
        minionItemList.AddRange(data.minionList);

        CurrentMinionInfo = new MinionInfoViewModel();
        CurrentMinionInfo.EquipCommand = new RelayCommand(EquipMinion);

        foreach (MinionItem item in minionItemList)
        {
            // Local copy so each delegate holds its own item whatever the language version's
            // foreach scoping.
            MinionItem currentItem = item;

            item.SelectCommand = new RelayCommand(
                delegate { SelectItem(currentItem); }
            );
        }

        // Requires a non-empty list; selectedItem is still null here, so this first selection also
        // fires the panel animation.
        SelectItem(minionItemList[0]);
    }

    /// <summary>
    /// Marks only the selected item equipped, then mirrors its flag into the info panel.
    /// </summary>
    public void EquipMinion()
    {
        foreach (MinionItem item in minionItemList)
        {
            if(item == selectedItem)
            {
                item.Equipped = true;
            }
            else
            {
                item.Equipped = false;
            }
        }

        currentMinionInfo.Equipped = selectedItem.Equipped;
    }

    public void SelectItem(MinionItem newItem)
    {
        foreach(MinionItem item in minionItemList)
        {
            if (item == newItem)
            {
                item.Selected = true;
            }
            else
            {
                item.Selected = false;
            }
        }

        // The panel animation fires only when the selection changes, not on reselecting the same
        // item.
        if(selectedItem != newItem)
        {
            currentMinionInfo.AnimatePanelEvent.Invoke(true);
        }
        
        selectedItem = newItem;
        currentMinionInfo.Name = newItem.Name;
        currentMinionInfo.Description = newItem.Description;
        currentMinionInfo.StarNumber = newItem.StarNumber;
        currentMinionInfo.Equipped = newItem.Equipped;
        currentMinionInfo.MinionCategory = newItem.MinionCategory;
    }

    private MinionInfoViewModel currentMinionInfo;
    private MinionItem selectedItem;
    private ObservableList<MinionItem> minionItemList;
}
