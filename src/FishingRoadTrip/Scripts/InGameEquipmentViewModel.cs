/*
 * View model that publishes a list of equipment slots to the data-binding system under a fixed
 * name. Start builds the list, fills it and then registers this object as a binding source;
 * OnDestroy removes it again.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Linq;
using UnityEngine;
public class InGameEquipmentViewModel : BindableMonoBehaviour
{

    const string BindName = "InGameEquipmentViewModel";
    ObservableList<PositionInfoItem> equipmentList;
    public ObservableList<PositionInfoItem> EquipmentList
    {
        get { return equipmentList; }
        set { SetProperty(ref equipmentList, value, "EquipmentList"); }
    }
    // Use this for initialization
    void Start()
    {
        // Assigning through the property raises its change notification before the source is
        // registered.
        EquipmentList = new ObservableList<PositionInfoItem>();
        LoadData();

        var bindManager = BindingManager.Instance;
        bindManager.AddSource(this, BindName);
    }
    private void OnDestroy()
    {
        var bindManager = BindingManager.Instance;
        bindManager.RemoveSource(this);
    }
    void LoadData() {
        if (BagManager.Instance == null) return;
        BagManager mgr = BagManager.Instance;
        // Pads the list up to three entries with the empty icon, so a fresh list gets three
        // placeholders; nothing is added when BagManager is missing.
        if (EquipmentList.Count < 3)
        {
            for (int i = EquipmentList.Count; i < 3; i++)
            {
                EquipmentList.Add(new PositionInfoItem() { EquipmentIconName = "Equipment_Empty" });
            }
        }

    }
}
