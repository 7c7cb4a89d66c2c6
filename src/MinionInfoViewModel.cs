/*
 * Holds display state for one minion: name, description, icon, star count, category and equipped
 * flag. Each is a bindable property whose setter goes through SetProperty. It also carries a bool
 * event for panel animation and an assignable equip command; nothing here fills in values, so
 * callers set them.
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.Events;

public class MinionInfoViewModel : BindableObject
{
    private string name;
    private string description;
    private string iconName;

    private int starNumber;

    private bool equipped;

    private MinionItem.Category minionCategory;

    /// <summary>
    /// Starts as a fresh instance, so the getter returns an event until the setter replaces it.
    /// </summary>
    private BooleanEvent animatePanelEvent = new BooleanEvent();

    public MinionInfoViewModel()
    {

    }

    public MinionItem.Category MinionCategory
    {
        get
        {
            return minionCategory;
        }
        set
        {
            SetProperty(ref minionCategory, value);
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            SetProperty(ref name, value);
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            SetProperty(ref description, value);
        }
    }

    public string IconName
    {
        get
        {
            return iconName;
        }
        set
        {
            SetProperty(ref iconName, value);
        }
    }

    public int StarNumber
    {
        get
        {
            return starNumber;
        }
        set
        {
            SetProperty(ref starNumber, value);
        }
    }

    public bool Equipped
    {
        get
        {
            return equipped;
        }
        set
        {
            SetProperty(ref equipped, value);
        }
    }

    public BooleanEvent AnimatePanelEvent
    {
        get
        {
            return animatePanelEvent;
        }
        set
        {
            SetProperty(ref animatePanelEvent, value);
        }
    }

    /// <summary>
    /// Unlike animatePanelEvent, this has no default, so EquipCommand returns null until a caller
    /// assigns it.
    /// </summary>
    private ICommand equipCommand;

    public ICommand EquipCommand
    {
        get
        {
            return equipCommand;
        }
        set
        {
            SetProperty(ref equipCommand, value);
        }
    }
}
