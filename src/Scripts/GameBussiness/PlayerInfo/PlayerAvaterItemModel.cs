/*
 * Bindable row for one avatar choice. The icon name is read from the wrapped data, while the
 * select command and the selected flag are settable and raise change notifications through
 * SetProperty.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class PlayerAvaterItemModel : BindableObject
{
    private PlayerAvaterItemData itemData;
    private ICommand selectCommand;
    public PlayerAvaterItemModel(PlayerAvaterItemData data)
    {
        itemData = data;
    }

    public string IconName
    {
        get
        {
            return itemData.iconName;
        }
    }

    public ICommand SelectCommand
    {
        get
        {
            return selectCommand;
        }
        set
        {
            SetProperty(ref selectCommand, value);
        }
    }




    private bool isSelect;
    public bool IsSelect
    {
        get
        {
            return isSelect;
        }
        set
        {
            SetProperty(ref isSelect, value);

        }
    }
}
