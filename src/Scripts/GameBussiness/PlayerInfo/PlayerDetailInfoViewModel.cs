/*
 * Backs the player detail screen. Read-only stats come straight from the PlayerCharacter and
 * GameStateManager singletons, and four exclusive tab flags plus four empty-list flags decide
 * which panel and hint the view shows. Start creates the commands and registers this object, plus
 * the bag, game-state and player binding sources where they are absent, then listens to player
 * message changes. OnDestroy removes only the sources it added. Choosing the equipment or pet tab
 * also checks the matching bag list and sets that tab's empty-list hint. Entering the panel
 * selects the role tab and turns on the detail camera group after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine;

public class PlayerDetailInfoViewModel : BindableMonoBehaviour
{
    public const string GamePlayerDetailViewModel = "GamePlayerDetailViewModel";
    /// <summary>
    /// Seconds between selecting the role tab and activating the detail camera group.
    /// WaitForSeconds counts scaled game time, so a timeScale of 0 stalls it.
    /// </summary>
    public float delayTime = 0.1f;
    /// <summary>
    /// Each flag records that Start registered that shared source, so OnDestroy removes it only in
    /// that case.
    /// </summary>
    private bool addedBagSource, addedStateSource, addedPlayerSource;

    public string Rank
    {
        get
        {
            return PlayerCharacter.Instance.ladderRank;
        }
    }

    public long BestScore
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg.EndlessScore;
        }
    }

    public int GameLevelCount
    {
        get
        {
            // Unlocked levels minus one, floored at zero: 5 unlocked gives 4, and 0 unlocked gives
            // 0 rather than -1.
            return Mathf.Max(GameStateManager.Instance.StateMsg.UnlockedLevels - 1, 0);
        }
    }

    private bool enableStampTab;
    /// <summary>
    /// After any Click method runs, exactly one of the four tab flags is true.
    /// </summary>
    public bool EnableStampTab
    {
        get
        {
            return enableStampTab;
        }
        set
        {
            SetProperty(ref enableStampTab, value);
        }
    }

    private bool enableRoleTab;
    public bool EnableRoleTab
    {
        get
        {
            return enableRoleTab;
        }
        set
        {
            SetProperty(ref enableRoleTab, value);
        }
    }

    private bool enableEquipmentTab;
    public bool EnableEquipmentTab
    {
        get
        {
            return enableEquipmentTab;
        }
        set
        {
            SetProperty(ref enableEquipmentTab, value);
        }
    }

    private bool enablePetTab;
    public bool EnablePetTab
    {
        get
        {
            return enablePetTab;
        }
        set
        {
            SetProperty(ref enablePetTab, value);
        }
    }


    // Empty List Tips
    private bool isEmptyForStamp;
    /// <summary>
    /// ShouldShowEmptyTip clears all four hints before the calling tab sets its own.
    /// </summary>
    public bool IsEmptyForStamp
    {
        get
        {
            return isEmptyForStamp;
        }
        set
        {
            SetProperty(ref isEmptyForStamp, value);
        }
    }

    private bool isEmptyForRole;
    public bool IsEmptyForRole
    {
        get
        {
            return isEmptyForRole;
        }
        set
        {
            SetProperty(ref isEmptyForRole, value);
        }
    }

    private bool isEmptyForEquipment;
    public bool IsEmptyForEquipment
    {
        get
        {
            return isEmptyForEquipment;
        }
        set
        {
            SetProperty(ref isEmptyForEquipment, value);
        }
    }

    private bool isEmptyForPet;
    public bool IsEmptyForPet
    {
        get
        {
            return isEmptyForPet;
        }
        set
        {
            SetProperty(ref isEmptyForPet, value);
        }
    }


    public ICommand EnterCommand { get; private set; }
    public ICommand ExistCommand { get; private set; }
    public ICommand EnableStampTabCommand { get; private set; }
    public ICommand EnableRoleTabCommand { get; private set; }
    public ICommand EnableEquipmentTabCommand { get; private set; }
    public ICommand EnablePetTabCommand { get; private set; }
    public ICommand ChangeNameCommand { get; private set; }
    public ICommand ChangeAvaterCommand { get; private set; }

    void Start()
    {
        // Enter does nothing; Exist leaves the current menu through ScreenManager.
        EnterCommand = new RelayCommand(() => { });
        ExistCommand = new RelayCommand(() => { ScreenManager.Instance.ExitCurrentMenu(); });
        EnableStampTabCommand = new RelayCommand(ClickStampTab);
        EnableRoleTabCommand = new RelayCommand(ClickRoleTab);
        EnableEquipmentTabCommand = new RelayCommand(ClickEquipmentTab);
        EnablePetTabCommand = new RelayCommand(ClickPetTab);

        // Name changes and avatar changes open separate message boxes.
        ChangeNameCommand = new RelayCommand(()=>{ MessageBoxManager.Instance.Open(ScreenStates.PlayerChangeNameMessageBox); });
        ChangeAvaterCommand = new RelayCommand(ChangeAvaterHandler);

        BindingManager m = BindingManager.Instance;
        if (m != null)
        {
            m.AddSource(this, GamePlayerDetailViewModel);

            // The bag source is added only when a BagManager exists and no source is registered
            // under that name yet.
            if (BagManager.Instance != null && m.GetSource("GameBagManager") == null)
            {
                m.AddSource(BagManager.Instance, "GameBagManager");
                addedBagSource = true;
            }

            if (m.GetSource("GameStateManager") == null)
            {
                m.AddSource(GameStateManager.Instance, "GameStateManager");
                addedStateSource = true;
            }

            if (m.GetSource("PlayerInfo") == null)
            {
                m.AddSource(PlayerCharacter.Instance, "PlayerInfo");
                addedPlayerSource = true;
            }
        }

        if (PlayerCharacter.Instance != null)
        {
            // Subscribed so that experience and level changes refresh the progress binding.
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged += PlayerMsg_PropertyChanged;
        }
    }

    void OnDestroy()
    {
        BindingManager m = BindingManager.Instance;
        if (m != null)
        {
            m.RemoveSource(this);

            // A source is removed only if this object added it and its singleton still exists.
            if (addedBagSource && BagManager.Instance != null)
            {
                m.RemoveSource(BagManager.Instance);
            }

            if (addedStateSource && GameStateManager.Instance != null)
            {
                m.RemoveSource(GameStateManager.Instance);
            }

            if (addedPlayerSource && PlayerCharacter.Instance != null)
            {
                m.RemoveSource(PlayerCharacter.Instance);
            }
        }

        if (PlayerCharacter.Instance != null)
        {
            PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= PlayerMsg_PropertyChanged;
        }
    }

    void EnterPlayerDetailPanel()
    {
        // The role tab is the default tab on entry.
        ClickRoleTab();

        // The camera group is turned on after delayTime rather than in the same frame.
        StartCoroutine(DelayExe());
    }

    IEnumerator DelayExe()
    {
        yield return new WaitForSeconds(delayTime);
        ActiveCharacterModel();
    }


    void ActiveCharacterModel()
    {
        MainMenuCameraGroupManager groupManager = MainMenuCameraGroupManager.GetInstance();
        if (groupManager != null)
        {
            groupManager.SetCameraGroupActive("PlayerDetailInfoCamera", true);
        }
    }

    void ExistPlayerDetailPanel()
    {
        MainMenuCameraGroupManager groupManager = MainMenuCameraGroupManager.GetInstance();
        if (groupManager != null)
        {
            groupManager.SetCameraGroupActive("PlayerDetailInfoCamera", false);
        }
    }

    private void EnterAction()
    {
        EnterPlayerDetailPanel();
    }

    void ExistAction()
    {
        ExistPlayerDetailPanel();
    }

    /// <summary>
    /// An Experience or Level change raises a notification named ExprienceProgress. The name is a
    /// plain string and must match the bound property path exactly.
    /// </summary>
    private void PlayerMsg_PropertyChanged(object obj, string propertyName)
    {
        if (propertyName == "Experience" || propertyName == "Level")
        {
            NotifyPropertyChanged("ExprienceProgress");
        }
    }

    private void ChangeAvaterHandler()
    {
        MessageBoxManager.Instance.Open(ScreenStates.PlayerInfoMessageBox);
    }

    void ClickStampTab()
    {
        // The stamp and role tabs run no empty-list check and leave the hint flags as they were.
        EnableStampTab = true;
        EnableRoleTab = false;
        EnableEquipmentTab = false;
        EnablePetTab = false;
    }

    void ClickRoleTab()
    {
        EnableStampTab = false;
        EnableRoleTab = true;
        EnableEquipmentTab = false;
        EnablePetTab = false;
    }

    void ClickEquipmentTab()
    {
        EnableStampTab = false;
        EnableRoleTab = false;
        EnableEquipmentTab = true;
        EnablePetTab = false;

        // ShouldShowEmptyTip clears all hints first, so afterwards only the equipment hint can be
        // on, and only when MechaItemList is empty.
        IsEmptyForEquipment = ShouldShowEmptyTip(BagManager.Instance.MechaItemList);
    }

    void ClickPetTab()
    {
        EnableStampTab = false;
        EnableRoleTab = false;
        EnableEquipmentTab = false;
        EnablePetTab = true;

        // Example: with no owned pets, Count is 0, so IsEmptyForPet becomes true and the other
        // three hints become false.
        IsEmptyForPet = ShouldShowEmptyTip(BagManager.Instance.OwnedPetItemList);
    }

    /// <summary>
    /// Resets all four empty-list flags as a side effect, then reports whether the list has no
    /// items, meaning a Count below 1.
    /// </summary>
    private bool ShouldShowEmptyTip<T>(IList<T> list)
    {
        IsEmptyForStamp = false;
        IsEmptyForRole = false;
        IsEmptyForEquipment = false;
        IsEmptyForPet = false;

        return list.Count < 1;
    }

}
