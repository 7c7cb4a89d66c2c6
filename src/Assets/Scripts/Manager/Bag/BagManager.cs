/*
 * Keeps one shared set of bindable models for the player's characters, mechas, pets, fragments,
 * pickups, power-ups and shop packages, and keeps them in step with the inventory the server
 * sends. CreateInstance first builds one model per entry in the GameDataSet dictionaries. It then
 * listens to the collections inside an InventoryMessage, so when a pushed buffer is deserialized,
 * each Add copies the server item onto the matching model and moves that model into an owned list.
 * The equip methods register the selected character, mecha and pet with GameDataManager and track
 * skill owners. Shop purchases and pickup upgrades go out through ClientService, and their replies
 * stop the menu mask, play audio or report counts through DCEvent and DCCoin.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using UnityEngine.Events;
using Lidgren.Network;

/// <summary>
/// CreateInstance registers the instance as a modifier with GameDataManager and as a binding source
/// under GameBagManagerString, and ClearInstance removes both registrations.
/// </summary>
public class BagManager : BindableObject, IDataModifier
{ 
    /// <summary>
    /// Name under which CreateInstance registers this instance with BindUtility, so bindings can
    /// find it by this string.
    /// </summary>
    public const string GameBagManagerString = "GameBagManager";

    /// <summary>
    /// Created empty on the first get. Assigning null through the setter just means the next get
    /// creates a new empty list.
    /// </summary>
    private List<GameShopPowerUpItemModel> consumePropList = null; 
    public List<GameShopPowerUpItemModel> ConsumePropList
    {
        get
        {
            return consumePropList ?? (consumePropList = new List<GameShopPowerUpItemModel>());
        }
        set
        {
            consumePropList = value;
        }
    }

    /// <summary>
    /// packageItemList and packageItemDic are filled by InitShopPackageData. The dictionary is
    /// keyed by each model's ItemCategory, so two packages with the same category make
    /// Dictionary.Add throw during CreateInstance.
    /// </summary>
    private ObservableList<GamePackageItemModel> packageItemList;
    public Dictionary<PackageCategoryFlag, GamePackageItemModel> packageItemDic;
    public ObservableList<GamePackageItemModel> PackageItemList
    {
        get
        {
            return this.packageItemList;
        }
    }

    /// <summary>
    /// Created in CreateInstance before any handler is attached.
    /// clientService_PushInventoryInfoEvent deserializes server pushes into it, and the
    /// CollectionChanged events of its item collections drive every model update in this class.
    /// </summary>
    private InventoryMessage inventoryMsg;

    public InventoryMessage InventoryMsg
    {
        get
        {
            return this.inventoryMsg;
        }
    }

    CharacterItemModel currentCharacterItem;

    public CharacterItemModel CurrentCharacterItem
    { 
        get
        {
            return currentCharacterItem;
        }
            
        // Only this setter raises DispatchChangeCharacter. UpdateEquipedCharacterItem writes the
        // field directly, so equipping through that method raises no change event.
        set
        {
            currentCharacterItem = value;
            GlobleEvent.DispatchChangeCharacter (currentCharacterItem);
        }
    }

    PetItemModel currentPetItem;
    public PetItemModel CurrentPetItem
    {
        get
        {
            return currentPetItem;
        }

        // Stores the pet only. Neither GameDataManager nor skillOwnerList hears of it;
        // UpdateEquipedPetItem is the path that registers the pet as a modifier.
        set
        {
            currentPetItem = value;
        }
    }

    MechaItemModel currentMechaItem;
    public MechaItemModel CurrentMechaItem
    {
        get
        {
            return currentMechaItem;
        }

        // Stores the mecha only, without the modifier and skill-owner bookkeeping that
        // UpdateEquipedMechaItem does.
        set
        {
            currentMechaItem = value;
        }
    }

    /// <summary>
    /// The dictionary and characterItemList hold one model per static character entry, and
    /// ownedCharacterItemList holds the same model instances once the server reports them. A model
    /// therefore appears in several collections at once, and changes to it show in all of them.
    /// </summary>
    private Dictionary<string, CharacterItemModel> characterItemDic;
    private ObservableList<CharacterItemModel> characterItemList;
    private ObservableList<CharacterItemModel> ownedCharacterItemList;
    public ObservableList<CharacterItemModel> CharacterItemList
    {
        get
        {
            return characterItemList;
        }
    }
    public ObservableList<CharacterItemModel> OwnedCharacterItemList
    {
        get
        {
            return ownedCharacterItemList;
        }
    }
    public Dictionary<string, CharacterItemModel> CharacterItemDic
    {
        get
        {
            return characterItemDic;
        }
    }

    /// <summary>
    /// Same layout as the character collections: every static mecha model, a lookup by data key,
    /// and the subset reported as owned by the server.
    /// </summary>
    private ObservableList<MechaItemModel> mechaItemList;
    private Dictionary<string, MechaItemModel> mechaItemDic;
    private ObservableList<MechaItemModel> ownMechaItemList;

    public ObservableList<MechaItemModel> MechaItemList
    {
        get
        {
            return this.mechaItemList;
        }
    }
    public Dictionary<string, MechaItemModel> MechaItemDic
    {
        get
        {
            return mechaItemDic;
        }
    }
    public ObservableList<MechaItemModel> OwnMechaItemList
    {
        get
        {
            return this.ownMechaItemList;
        }
    }

    /// <summary>
    /// Same layout for pets. Both pet lists are sorted after each change, using PetItemModel's own
    /// ordering.
    /// </summary>
    private ObservableList<PetItemModel> petItemList;
    private ObservableList<PetItemModel> ownedPetItemList;
    private Dictionary<string, PetItemModel> petItemDic;

    public ObservableList<PetItemModel> PetItemList
    {
        get
        {
            return this.petItemList;
        }
    }
    public ObservableList<PetItemModel> OwnedPetItemList
    {
        get
        {
            return this.ownedPetItemList;
        }
    }

    /// <summary>
    /// fragmentItemDic holds a model for every fragment in game data, while fragmentItemList only
    /// holds fragments the server currently reports. fragmentEventDic maps a fragment ID to an
    /// event that is invoked with that fragment's current count.
    /// </summary>
    private Dictionary<string, FragmentItemModel> fragmentItemDic;
    private ObservableList<FragmentItemModel> fragmentItemList;
    private Dictionary<string, IntUnityEvent> fragmentEventDic;
    private ObservableList<GameShopPowerUpItemModel> powerUpItemList;
    public ObservableList<GameShopPowerUpItemModel> PowerUpItemList
    {
        get
        {
            return this.powerUpItemList;
        }
    }
    /// <summary>
    /// Keyed by the shop entry's ItemRef.ItemID, not by the shop key, because UpdatePowerUpItem
    /// looks models up by the server item's ItemID.
    /// </summary>
    private Dictionary<string, GameShopPowerUpItemModel> powerUpItemDic;
    public Dictionary<string, GameShopPowerUpItemModel> PowerUpItemDic
    {
        get
        {
            return powerUpItemDic;
        }
    }
    /// <summary>
    /// Holds power-up models whose server Count was above zero when they arrived. Each add or
    /// remove here is mirrored into bagItemCollectList by
    /// PowerUpAlreadHaveItemList_CollectionChanged.
    /// </summary>
    private ObservableList<GameShopPowerUpItemModel> powerUpAlreadHaveItemList;
    public ObservableList<GameShopPowerUpItemModel> PowerUpAlreadHaveItemList
    {
        get
        {
            return this.powerUpAlreadHaveItemList;
        }
    }

    private ObservableList<GamePickUpItemsItemModel> shopPickUpItemList;
    /// <summary>
    /// Keyed by the key of GameDataSet.pickUpItemDataDictionary, and matched against the server
    /// PickUpItem.ItemID in UpdatePickUpItem.
    /// </summary>
    private Dictionary<string, GamePickUpItemsItemModel> shopPickUpItemDic;

    public ObservableList<GamePickUpItemsItemModel> ShopPickUpItemList
    {
        get
        {
            return this.shopPickUpItemList;
        }
    }

    public ObservableList<FragmentItemModel> FragmentItemList
    {
        get
        {
            return this.fragmentItemList;
        }
    }

    /// <summary>
    /// Collects both owned fragments and owned power-ups for the bag view. Items added here are
    /// pushed to a GameBagViewModel through BagItemCollectList_CollectionChanged.
    /// </summary>
    private ObservableList<IBagItemCollect> bagItemCollectList;
    public ObservableList<IBagItemCollect> BagItemCollectList
    {
        get
        {
            return this.bagItemCollectList;
        }
    }

    /// <summary>
    /// Holds the equipped character and mecha. The pet is never added here. ClearInstance sets it
    /// to null.
    /// </summary>
    private List<IActiveSkillOwner> skillOwnerList = null;
    public List<IActiveSkillOwner> SkillOwnerList
    {
        get
        {
            return skillOwnerList;
        }
    }

    /// <summary>
    /// Recomputed only by UpdateFighting.
    /// </summary>
    private int totalFighting;
    public long TotalFighting
    {
        get
        {
            return totalFighting;
        }
    }

    #region singleton

    /// <summary>
    /// The runtime initializes Nested's static field once, thread-safely, before Instance first
    /// reads it. All instances are therefore the same object.
    /// </summary>
    private static class Nested
    {
        internal static readonly BagManager instance = new BagManager();
    }

    /// <summary>
    /// Leaves every collection null. CreateInstance must run before any other member is used.
    /// </summary>
    private BagManager()
    { }

    public static BagManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    #endregion

    /// <summary>
    /// Builds all models from static data first, then attaches handlers to the inventory
    /// collections and network events. This order matters: the handlers look up models in the
    /// dictionaries, and a push that arrived before the models existed would find nothing to
    /// update.
    /// </summary>
    public void CreateInstance()
    {
        if (GameDataManager.GetInstance() != null)
        {
            GameDataManager.GetInstance().AddModifier(this);
        }

        inventoryMsg = new InventoryMessage();

        characterItemDic = new Dictionary<string, CharacterItemModel>();
        characterItemList = new ObservableList<CharacterItemModel>();
        ownedCharacterItemList = new ObservableList<CharacterItemModel>();

        mechaItemList = new ObservableList<MechaItemModel>();
        mechaItemDic = new Dictionary<string, MechaItemModel>();
        ownMechaItemList = new ObservableList<MechaItemModel>();

        petItemList = new ObservableList<PetItemModel>();
        petItemDic = new Dictionary<string, PetItemModel>();
        ownedPetItemList = new ObservableList<PetItemModel>();

        fragmentItemDic = new Dictionary<string, FragmentItemModel>();
        fragmentItemList = new ObservableList<FragmentItemModel>();

        fragmentEventDic = new Dictionary<string, IntUnityEvent>();

        //Shop powerUp
        powerUpItemList = new ObservableList<GameShopPowerUpItemModel>();
        powerUpItemDic = new Dictionary<string, GameShopPowerUpItemModel>();
        powerUpAlreadHaveItemList = new ObservableList<GameShopPowerUpItemModel>();
        // Attached before any power-up model can reach this list, so every owned power-up is also
        // copied into bagItemCollectList.
        powerUpAlreadHaveItemList.CollectionChanged += PowerUpAlreadHaveItemList_CollectionChanged;

        //pickup
        shopPickUpItemList = new ObservableList<GamePickUpItemsItemModel>();
        shopPickUpItemDic = new Dictionary<string, GamePickUpItemsItemModel>();

        //package
        packageItemList = new ObservableList<GamePackageItemModel>();
        packageItemDic = new Dictionary<PackageCategoryFlag, GamePackageItemModel>();

        bagItemCollectList = new ObservableList<IBagItemCollect>();
        // bagItemCollectList is created here, before the inventory handlers attach. The fragment
        // and power-up handlers add to it as soon as data arrives.
        bagItemCollectList.CollectionChanged += BagItemCollectList_CollectionChanged;

        skillOwnerList = new List<IActiveSkillOwner>();

        // These read GameDataSet dictionaries, so game data must already be loaded. A duplicate
        // key in any of them makes Dictionary.Add throw partway through setup.
        SetCharacterItemListData();
        SetMechaItemListData();
        SetPetItemModelListData();
        SetFragmentModelDicData();
        InitShopPickUpItemListData();
        InitPowerUpItemListData();
        InitShopPackageData();

        // Only Add actions are acted on, plus Remove for fragments. Other actions on these
        // collections leave the models unchanged.
        inventoryMsg.CharacterItems.CollectionChanged += OnCharacterItemsCollectionChanged;
        inventoryMsg.MechaItems.CollectionChanged += MechaItems_CollectionChanged;
        inventoryMsg.PetItems.CollectionChanged += PetItems_CollectionChanged;
        inventoryMsg.FragmentItems.CollectionChanged += FragmentItems_CollectionChanged;
        inventoryMsg.PickUpItems.CollectionChanged += PickUpItems_CollectionChanged;
        inventoryMsg.PowerUpItems.CollectionChanged += PowerUpItems_CollectionChanged;

        // Without a ClientService, no pushes or purchase replies reach this manager. The models
        // then keep their static data only.
        if (ClientService.Instance != null)
        {
            ClientService clientService = ClientService.Instance;
            clientService.PushInventoryDataEvent += clientService_PushInventoryInfoEvent;
            clientService.ReplyBuyShopItemEvent += OnReplyBuyShopItemEvent;
            clientService.ReplyUpgradePickUpItemEvent += Instance_ReplyUpgradePickUpItemEvent;
        }

        BindUtility.AddSource(this, GameBagManagerString);
    }

    /// <summary>
    /// Detaches every handler CreateInstance attached and unregisters from GameDataManager and
    /// BindUtility. It nulls skillOwnerList, shopPickUpItemList and characterItemList, so
    /// CreateInstance must run again before the equip methods are used.
    /// </summary>
    public void ClearInstance()
    {
        skillOwnerList = null;

        if (GameDataManager.GetInstance())
        {
            GameDataManager.GetInstance().RemoveModifier(this);
        }

        if (powerUpAlreadHaveItemList != null)
        {
            powerUpAlreadHaveItemList.CollectionChanged -= PowerUpAlreadHaveItemList_CollectionChanged;
        }

        if (bagItemCollectList != null)
        {
            bagItemCollectList.CollectionChanged -= BagItemCollectList_CollectionChanged;
        }

        if (inventoryMsg != null)
        {
            inventoryMsg.CharacterItems.CollectionChanged -= OnCharacterItemsCollectionChanged;
        	inventoryMsg.MechaItems.CollectionChanged -= MechaItems_CollectionChanged;
        	inventoryMsg.PetItems.CollectionChanged -= PetItems_CollectionChanged;
        	inventoryMsg.FragmentItems.CollectionChanged -= FragmentItems_CollectionChanged;
        	inventoryMsg.PickUpItems.CollectionChanged -= PickUpItems_CollectionChanged;
        	inventoryMsg.PowerUpItems.CollectionChanged -= PowerUpItems_CollectionChanged;
        }

        if (ClientService.Instance != null)
        {
            ClientService clientService = ClientService.Instance;
            clientService.PushInventoryDataEvent -= clientService_PushInventoryInfoEvent;
            clientService.ReplyBuyShopItemEvent -= OnReplyBuyShopItemEvent;
            clientService.ReplyUpgradePickUpItemEvent -= Instance_ReplyUpgradePickUpItemEvent;
        }

        shopPickUpItemList = null;
        characterItemList = null;

        BindUtility.RemoveSource(this);
    }

    /// <summary>
    /// All model updates start here. Deserialize fills inventoryMsg's collections, and their
    /// CollectionChanged handlers below copy the data onto the models.
    /// </summary>
    private void clientService_PushInventoryInfoEvent(NetBuffer buffer)
    { 
        inventoryMsg.Deserialize(buffer);
    }

    /// <summary>
    /// Only additions are handled. A character removed, replaced or reset on the server stays in
    /// ownedCharacterItemList.
    /// </summary>
    private void OnCharacterItemsCollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                GetAllCharacterItem(args);
                break;

            case NotifyCollectionChangedAction.Remove:
                break;

            case NotifyCollectionChangedAction.Replace:
                break;

            case NotifyCollectionChangedAction.Move:
                break;

            case NotifyCollectionChangedAction.Reset:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Each NewItems entry must be a KeyValuePair&lt;string, CharacterItem&gt;, or the cast throws.
    /// Items whose ItemID has no model are skipped. Nothing checks for duplicates, so the same ID
    /// reported twice is appended to the owned list twice.
    /// </summary>
    private void GetAllCharacterItem(NotifyCollectionChangedEventArgs args)
    {
        CharacterItemModel pCharacterItem = null;
        foreach (var pair in args.NewItems)
        {
            var curPair = (KeyValuePair<string, CharacterItem>)pair;
            if (characterItemDic.TryGetValue(curPair.Value.ItemID, out pCharacterItem))
            {
                pCharacterItem.SetCharacterItemModelMsg(curPair.Value);
                ownedCharacterItemList.Add(pCharacterItem);
            }
        }
    }

    /// <summary>
    /// Linear scan over every character model, comparing the model's ItemID. Returns the first
    /// match, or null when none matches.
    /// </summary>
    public CharacterItemModel GetCharacterItem(string itemID)
    {
          foreach(CharacterItemModel item in this.characterItemList)
        {
            if (item.ItemID == itemID)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Moves the modifier and skill-owner registration from the old character to the one named by
    /// PlayerMsg.SelectedCharacter, then does the same for the mecha. For example, with C1 current
    /// and "C2" selected, C1 is removed, every model is marked unequipped except C2, and C2 becomes
    /// current and is added. If nothing matches, currentCharacterItem keeps its old value and is
    /// added back.
    /// </summary>
    public void UpdateEquipedCharacterItem()
    {
        GameDataManager modifier = GameDataManager.GetInstance();

        string selectedID = PlayerCharacter.Instance.PlayerMsg.SelectedCharacter;
        if (currentCharacterItem != null)
        {
            // The ManualRefresh variants defer recalculation, so the single Refresh at the end
            // covers both the character and the mecha change.
            modifier.RemoveModifierManualRefresh(currentCharacterItem);
            skillOwnerList.Remove(currentCharacterItem);
        }

        foreach (var item in characterItemList)
        {
            // An empty selection matches nothing, so every character is marked unequipped. If
            // several models share the ID, the last one wins.
            if (selectedID != string.Empty && item.NestCharacterItemMsg.ItemID == selectedID)
            {
                item.IsEquiped = true;
                currentCharacterItem = item;
            }
            else
            {
                item.IsEquiped = false;
            }
        }

        if (currentCharacterItem != null)
        {
            modifier.AddModifierManualRefresh(currentCharacterItem);
            skillOwnerList.Add(currentCharacterItem);
        }

        // The mecha depends on the selected character, so it must be updated after the character
        // and before the Refresh.
        UpdateEquipedMechaItem();

        modifier.Refresh();
    }

    /// <summary>
    /// Only Add is acted on, the same as for characters.
    /// </summary>
    private void MechaItems_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                GetAllMechaItem(args);
                break;

            case NotifyCollectionChangedAction.Remove:
                break;

            case NotifyCollectionChangedAction.Replace:
                break;

            case NotifyCollectionChangedAction.Move:
                break;

            case NotifyCollectionChangedAction.Reset:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Same as GetAllCharacterItem, but for mechas: unknown IDs are skipped and repeats are added
    /// again.
    /// </summary>
    private void GetAllMechaItem(NotifyCollectionChangedEventArgs args)
    {
        MechaItemModel pModel = null;
        foreach (var pair in args.NewItems)
        {
            var curPair = (KeyValuePair<string, MechaItem>)pair;
            if (mechaItemDic.TryGetValue(curPair.Value.ItemID, out pModel))
            {
                pModel.SetMechaItemMsg(curPair.Value);
                ownMechaItemList.Add(pModel);
            }
        }
    }

    /// <summary>
    /// The mecha is found through the selected character's static data (MechaID), not through a
    /// player selection. It makes no Refresh call of its own; UpdateEquipedCharacterItem, its only
    /// caller here, refreshes afterwards.
    /// </summary>
    private void UpdateEquipedMechaItem()
    {
        GameDataManager modifier = GameDataManager.GetInstance();

        string selectedID = PlayerCharacter.Instance.PlayerMsg.SelectedCharacter;
        string mechaId = GameDataSet.Instance.GetCharacterItemData(selectedID).MechaID;
        if (currentMechaItem != null)
        {
            modifier.RemoveModifierManualRefresh(currentMechaItem);
            skillOwnerList.Remove(currentMechaItem);
        }

        foreach (var item in mechaItemList)
        {
            // An empty MechaID unequips every mecha. As with characters, if nothing matches, the
            // previous currentMechaItem is registered again.
            if (mechaId != string.Empty && item.NestMechaItemMsg.ItemID == mechaId)
            {
                item.IsEquiped = true;
                currentMechaItem = item;
            }
            else
            {
                item.IsEquiped = false;
            }
        }

        if (currentMechaItem != null)
        {
            modifier.AddModifierManualRefresh(currentMechaItem);
            skillOwnerList.Add(currentMechaItem);
        }
    }

    private void PetItems_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                GetOwnedPetItem(args);
                break;

            case NotifyCollectionChangedAction.Remove:
                break;

            case NotifyCollectionChangedAction.Replace:
                break;

            case NotifyCollectionChangedAction.Move:
                break;

            case NotifyCollectionChangedAction.Reset:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// After the new pets are attached, both the owned list and the full list are sorted again,
    /// because setting the server message can change each model's sort position.
    /// </summary>
    private void GetOwnedPetItem(NotifyCollectionChangedEventArgs args)
    {
        PetItemModel pPetItemModel = null;
        foreach (var pair in args.NewItems)
        {
            var curPair = (KeyValuePair<string, PetItem>)pair;
            if (this.petItemDic.TryGetValue(curPair.Value.ItemID, out pPetItemModel))
            {
                pPetItemModel.SetPetItemModelMsg(curPair.Value);
                ownedPetItemList.Add(pPetItemModel);
            }
        }
        ownedPetItemList.Sort();
        petItemList.Sort();
    }

    /// <summary>
    /// Unlike the character path, this clears currentPetItem before the scan, so an empty or
    /// unknown SelectedPet leaves no pet equipped and no pet modifier registered. The pet never
    /// joins skillOwnerList. PetItemList here is the same singleton's petItemList.
    /// </summary>
    public void UpdateEquipedPetItem()
    {
        GameDataManager modifier = GameDataManager.GetInstance();

        string selectedID = PlayerCharacter.Instance.PlayerMsg.SelectedPet;

        if (currentPetItem != null)
        {
            modifier.RemoveModifierManualRefresh(currentPetItem);
        }

        currentPetItem = null;

        foreach (var item in BagManager.Instance.PetItemList)
        {
            if (selectedID != string.Empty && item.NestPetItemMsg.ItemID == selectedID)
            {
                item.IsEquiped = true;
                currentPetItem = item;
            }
            else
            {
                item.IsEquiped = false;
            }
        }

        if (currentPetItem != null)
        {
            modifier.AddModifierManualRefresh(currentPetItem);
        }

        modifier.Refresh();
    }

    /// <summary>
    /// Fragments are the only inventory type whose removals are handled, so their list and the bag
    /// collection shrink as well as grow.
    /// </summary>
    private void FragmentItems_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AddFragmentItem(args);
                break;
            case NotifyCollectionChangedAction.Remove:
                RemoveFragmentItem(args);
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// For a known ID, the model gets the server message and is added to both fragmentItemList and
    /// bagItemCollectList; the latter forwards it to the bag view. Listeners are notified even for
    /// an unknown ID, in which case GetFragmentItemCount gives them 0.
    /// </summary>
    private void AddFragmentItem(NotifyCollectionChangedEventArgs args)
    {
        FragmentItemModel pFragmentModel = null;
        foreach (var pair in args.NewItems)
        {
            var curPair = (KeyValuePair<string, FragmentItem>)pair;
            if (this.fragmentItemDic.TryGetValue(curPair.Value.ItemID, out pFragmentModel))
            {
                pFragmentModel.SetFragmentItemMsg(curPair.Value);
                fragmentItemList.Add(pFragmentModel);
                bagItemCollectList.Add(pFragmentModel);                
            }
            FragmentEventInvoke(curPair.Value.ItemID);
        }

    }

    /// <summary>
    /// Removes the model from both lists only if present, then resets it. Listeners are invoked
    /// after the reset, so they receive the count the reset model reports.
    /// </summary>
    private void RemoveFragmentItem(NotifyCollectionChangedEventArgs args)
    {
        FragmentItemModel pFragmentModel = null;
        foreach (var pair in args.OldItems)
        {
            var curPair = (KeyValuePair<string, FragmentItem>)pair;
            if (this.fragmentItemDic.TryGetValue(curPair.Value.ItemID, out pFragmentModel))
            {
 
                if (fragmentItemList.Contains(pFragmentModel))
                {
                    fragmentItemList.Remove(pFragmentModel);
                }

                if (bagItemCollectList.Contains(pFragmentModel))
                {
                    bagItemCollectList.Remove(pFragmentModel);
                }

                pFragmentModel.ResetFragmentItemMsg();
            }
            FragmentEventInvoke(curPair.Value.ItemID);
        }
    }

    /// <summary>
    /// Fragment的消息监听
    /// </summary>
    public void FragmentEventInvoke(string fragmentID)
    {
        if (fragmentEventDic.ContainsKey(fragmentID))
        {
            int fragmentCount = GetFragmentItemCount(fragmentID);
            fragmentEventDic[fragmentID].Invoke(fragmentCount);
        }
    }

    /// <summary>
    /// Drops every listener and the entry itself. A later AddFragmentEventInvoke creates a new
    /// event.
    /// </summary>
    public void RemoveFragmentEventInvoke(string fragmentID)
    {
        if (fragmentEventDic.ContainsKey(fragmentID))
        {
            fragmentEventDic[fragmentID].RemoveAllListeners();
            fragmentEventDic.Remove(fragmentID);
        }
    }

    /// <summary>
    /// Removes one listener and leaves the entry in place, even if it now has no listeners.
    /// </summary>
    public void RemoveFragmentEventInvoke(string fragmentID, UnityAction<int> callback)
    {
        if (fragmentEventDic.ContainsKey(fragmentID))
        {
            fragmentEventDic[fragmentID].RemoveListener(callback);
        }
    }

    /// <summary>
    /// The event for a fragment ID is created lazily on the first registration.
    /// </summary>
    public void AddFragmentEventInvoke(string fragmentID, UnityAction<int> callback)
    {
        if (!fragmentEventDic.ContainsKey(fragmentID))
        {
            fragmentEventDic.Add(fragmentID, new IntUnityEvent());
        }
        fragmentEventDic[fragmentID].AddListener(callback);
    }

    private void PickUpItems_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                UpdatePickUpItem(args);
                break;

            case NotifyCollectionChangedAction.Remove:
                break;

            case NotifyCollectionChangedAction.Replace:
                break;

            case NotifyCollectionChangedAction.Move:
                break;

            case NotifyCollectionChangedAction.Reset:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Only updates the message on the existing pickup model. Pickups have no owned list, so list
    /// membership never changes.
    /// </summary>
    private void UpdatePickUpItem(NotifyCollectionChangedEventArgs args)
    {
        GamePickUpItemsItemModel pPickUpModel = null;
        foreach (var pair in args.NewItems)
        {
            var curPair = (KeyValuePair<string, PickUpItem>)pair;
            if (shopPickUpItemDic.TryGetValue(curPair.Value.ItemID, out pPickUpModel))
            {
                pPickUpModel.SetPickUpItemMessage(curPair.Value);
            }
        }
    }

    private void PowerUpItems_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    { 
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                UpdatePowerUpItem(args);
                break;

            case NotifyCollectionChangedAction.Remove:
                break;

            case NotifyCollectionChangedAction.Replace:
                break;

            case NotifyCollectionChangedAction.Move:
                break;

            case NotifyCollectionChangedAction.Reset:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// A power-up with Count above zero goes to powerUpAlreadHaveItemList, which adds it to
    /// bagItemCollectList, which pushes it to the bag view: three collections in one chain. A Count
    /// of zero still updates the model's message but adds nothing. A repeated ID is appended again.
    /// </summary>
    private void UpdatePowerUpItem(NotifyCollectionChangedEventArgs args)
    {
        GameShopPowerUpItemModel pPowerUpModel = null;
        foreach (var pair in args.NewItems)
        {
            var curPair = (KeyValuePair<string, PowerUpItem>)pair;
            if (powerUpItemDic.TryGetValue(curPair.Value.ItemID, out pPowerUpModel))
            {
                pPowerUpModel.SetPowerUpItemMessage(curPair.Value);
                if (curPair.Value.Count > 0)
                {
                    powerUpAlreadHaveItemList.Add(pPowerUpModel);
                }
            }
        }
    }

    /// <summary>
    /// The bag view is looked up in the scene on every Add. If none exists, the items stay in
    /// bagItemCollectList but are not pushed anywhere.
    /// </summary>
    private void BagItemCollectList_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                GameBagViewModel bagViewModel = GameObject.FindObjectOfType<GameBagViewModel>();
                if (bagViewModel != null)
                {
                    foreach (IBagItemCollect bagItem in args.NewItems)
                    {
                        bagViewModel.SetBagItemCommand(bagItem);
                    }
                }
                break;

            default:
                break;
        }
    }

    private void PowerUpAlreadHaveItemList_CollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:

                foreach(var pair in args.NewItems)    
                {
                    // The as cast yields null for an entry that does not implement
                    // IBagItemCollect, and that null would be added as it is.
                    IBagItemCollect powerUpItem = pair as IBagItemCollect;                
                    bagItemCollectList.Add(powerUpItem);
                }

                break;

            case NotifyCollectionChangedAction.Remove:
                
                foreach(var pair in args.OldItems)
                {
                    IBagItemCollect powerUpItem = pair as IBagItemCollect;
                    if (bagItemCollectList.Contains(powerUpItem))
                    {                        
                        bagItemCollectList.Remove(powerUpItem);                        
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops the mask that BuyShopItem started, whatever the result, so the menu is unblocked on
    /// failure too. On success it reports counts by the shop entry's category. Gold and Diamond are
    /// read when the reply arrives, and those values are passed as the previous balances.
    /// </summary>
    private void OnReplyBuyShopItemEvent(InventoryResult result, int itemID, string error)
    {
        InstanceManager instanceMsg = InstanceManager.Instance;
        if (instanceMsg != null && instanceMsg.mainMenu != null)
        {
            instanceMsg.mainMenu.StopMaskTask();
        }

        if (result != InventoryResult.Success)
        {            
        }
        else
        {
            //add DCEvent
            GameDataSet gameData = GameDataSet.Instance;
            long preCoin = PlayerCharacter.Instance.Gold;
            long preDiamond = PlayerCharacter.Instance.Diamond;

            var shopItemdata = gameData.GetShopItemData(itemID);
            if (shopItemdata.Category == ShopCategory.PowerUp)
            {
                var powerUpItemData = gameData.GetPowerUpItemData(shopItemdata.ItemRef.ItemID);
                if (powerUpItemData == null)
                {
                    // Returning here also skips the currency-spent reports below, so an unknown
                    // power-up reports nothing.
                    return;
                }
                switch (powerUpItemData.Category)
                {
                    case PowerUpItemCategory.AddHPItem:
                        DCEvent.onEventCount("AddShield", 1);
                        break;
                    case PowerUpItemCategory.CoinScaleItem:
                        DCEvent.onEventCount("AddMagnet", 1);
                        break;
                    case PowerUpItemCategory.ScoreScaleItem:
                        DCEvent.onEventCount("AddDoubleCoin", 1);
                        break;
                    default:
                        break;
                }
            }
            else if (shopItemdata.Category == ShopCategory.Package)
            {
                var packageItemData = gameData.GetPackageItemData(shopItemdata.ItemRef.ItemID);
                if (packageItemData == null)
                {
                    return;
                }

                foreach (var item in packageItemData.Data)
                {
                    if (item.ItemType == ItemType.PowerUpItem)
                    {
                        var powerUpItemData = gameData.GetPowerUpItemData(item.ItemID);
                        switch (powerUpItemData.Category)
                        {
                            case PowerUpItemCategory.AddHPItem:
                                DCEvent.onEventCount("AddShield", item.Amount);
                                break;
                            case PowerUpItemCategory.CoinScaleItem:
                                DCEvent.onEventCount("AddMagnet", item.Amount);
                                break;
                            case PowerUpItemCategory.ScoreScaleItem:
                                DCEvent.onEventCount("AddDoubleCoin", item.Amount);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (item.ItemType == ItemType.Currency)
                    {
                        var mCurrencyItemData = gameData.GetCurrencyItemData(item.ItemID);
                        if (mCurrencyItemData.CurrencyType == CurrencyType.Diamond)
                        {
                            // Both factors are widened to long before multiplying, so large values
                            // cannot overflow int. For example, 100000 × 30000 = 3,000,000,000,
                            // which is more than int can hold. A package line with currency Amount
                            // 100 and item Amount 3 reports a gain of 300.
                            DCCoin.gain("BuyProp", CurrencyType.Diamond.ToString(), (long)mCurrencyItemData.Amount * (long)item.Amount, preDiamond);
                        }

                        if (mCurrencyItemData.CurrencyType == CurrencyType.Gold)
                        {
                            DCCoin.gain("BuyProp", CurrencyType.Gold.ToString(), (long)mCurrencyItemData.Amount * (long)item.Amount, preCoin);
                        }
                    }
                }
            }

            // The full shop Price is reported as spent in whichever currency the shop entry uses.
            // Other currency types report nothing.
            if (shopItemdata.Currency == CurrencyType.Diamond)
            {
                DCCoin.lost("BuyProp", CurrencyType.Diamond.ToString(), (long)shopItemdata.Price, preDiamond);
            }

            if (shopItemdata.Currency == CurrencyType.Gold)
            {
                DCCoin.lost("BuyProp", CurrencyType.Gold.ToString(), (long)shopItemdata.Price, preCoin);
            }
        }
    }

    /// <summary>
    /// Only Success has an effect, which is the upgrade sound. Failure results are not reported
    /// locally.
    /// </summary>
    private void Instance_ReplyUpgradePickUpItemEvent(InventoryResult result)
    {
        switch (result)
        {
            case InventoryResult.Success:
                PlayUpgradeAudio();
                break;
            case InventoryResult.InvalidInstanceID:
                break;
            case InventoryResult.InvalidItemType:
                break;
            case InventoryResult.NotEnoughGold:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Used as the BuyCommand of each pickup model. It sends the upgrade by the model's message
    /// ItemID, and the outcome arrives in Instance_ReplyUpgradePickUpItemEvent.
    /// </summary>
    private void UpgradePickUpItem(GamePickUpItemsItemModel itemInfo)
    {
        if (itemInfo == null)
        {
            return;
        }

        if (ClientService.Instance != null)
        {
            ClientService.Instance.ServerService.UpgradePickUpItem(itemInfo.NestPickUpItemMessage.ItemID);
        }
    }

    /// <summary>
    /// Used as the BuyCommand of power-up and package models. It forwards their ShopItemID and
    /// ignores null.
    /// </summary>
    public void BuyShopItem(GameShopItemModel shopItemModel)
    {
        if (shopItemModel == null)
        {
            return;
        }
        BuyShopItem(shopItemModel.ShopItemID);
    }

    /// <summary>
    /// The pay sound plays before the ID is checked, so an unknown ID still plays it but sends no
    /// request. The mask started here stays up until OnReplyBuyShopItemEvent stops it.
    /// </summary>
    public void BuyShopItem(int id)
    {
        PlayPayAudio();

        var shopItemData = GameDataSet.Instance.GetShopItemData(id);
        if (shopItemData == null)
        {
            return;
        }
        InstanceManager instanceMsg = InstanceManager.Instance;
        if (instanceMsg != null && instanceMsg.mainMenu != null)
        {
            instanceMsg.mainMenu.StartMask();
        }
        ClientService.Instance.ServerService.BuyShopItem(id);

        if (shopItemData.Category != ShopCategory.PowerUp)
        {
            return;
        }

        PowerUpItemData powerUpItemData = GameDataSet.Instance.GetPowerUpItemData(shopItemData.ItemRef.ItemID);

        if (powerUpItemData == null)
        {
            return;
        }

    }

    /// <summary>
    /// Ignores null or amounts below 1. Otherwise it sends only the request, and no local count
    /// changes here.
    /// </summary>
    public void UsePowerUpItem(GameShopPowerUpItemModel powerUpItem, int amount)
    {
        if (powerUpItem == null || amount < 1)
        {
            return;
        }

        ClientService.Instance.ServerService.UsePowerUpItem(powerUpItem.ItemID, amount);
    }

    /// <summary>
    /// Same rule for pickups, sent under the pickup message's ItemID.
    /// </summary>
    public void UsePowerUpItem(GamePickUpItemsItemModel pickUpItem, int amount)
    {
        if (pickUpItem == null || amount < 1)
        {
            return;
        }

        ClientService.Instance.ServerService.UsePowerUpItem(pickUpItem.NestPickUpItemMessage.ItemID, amount);
    }

    /// <summary>
    /// One model per pickup data entry, each with an upgrade command and a detail toggle.
    /// </summary>
    private void InitShopPickUpItemListData()
    {
        GameDataSet gameData = GameDataSet.Instance;

        GamePickUpItemsItemModel pickUpItem = null;

        foreach(var pair in gameData.pickUpItemDataDictionary)
        {
            pickUpItem = new GamePickUpItemsItemModel(pair.Value);
            shopPickUpItemList.Add(pickUpItem);
            shopPickUpItemDic.Add(pair.Key, pickUpItem);
            // pickUpItem is declared outside the loop, so lambdas capturing it would all see the
            // last model. The per-iteration local gives each command its own model.
            GamePickUpItemsItemModel currentItem = pickUpItem;
            pickUpItem.BuyCommand = new RelayCommand(() => UpgradePickUpItem(currentItem));
            pickUpItem.ClickEnableDetail = new RelayCommand(() => { currentItem.EnableDetail = !currentItem.EnableDetail;});
        }      
    }

    /// <summary>
    /// Only PowerUp entries of type NormalShop that have power-up data become models. Two such shop
    /// entries referencing the same power-up ID make powerUpItemDic.Add throw.
    /// </summary>
    private void InitPowerUpItemListData()
    {
        GameDataSet gameData = GameDataSet.Instance;

        GameShopPowerUpItemModel powerUpItem = null;

        PowerUpItemData powerUpItemData = null;

        foreach(var pair in gameData.shopItemDataDictionary)
        {
            if (pair.Value.Category != ShopCategory.PowerUp
                || pair.Value.Type != ShopType.NormalShop)
            {
                continue;
            }

            if (gameData.powerUpItemDataDictionary.TryGetValue(pair.Value.ItemRef.ItemID, out powerUpItemData))
            {
                powerUpItem = new GameShopPowerUpItemModel(pair.Key, pair.Value, powerUpItemData);
                powerUpItemList.Add(powerUpItem);
                powerUpItemDic.Add(pair.Value.ItemRef.ItemID, powerUpItem);
                GameShopPowerUpItemModel currentItem = powerUpItem;
                powerUpItem.BuyCommand = new RelayCommand(() => BuyShopItem(currentItem));
                powerUpItem.ClickEnableDetail = new RelayCommand(() => { currentItem.EnableDetail = !currentItem.EnableDetail;});
            }

        }
            
    }
    /// <summary>
    /// Every Package shop entry becomes a model, whatever GetPackageItemData returns. Buy commands
    /// are attached in a second pass over the finished list.
    /// </summary>
    private void InitShopPackageData()
    {
        GameDataSet gameData = GameDataSet.Instance;

        var shopItemDic = gameData.shopItemDataDictionary;

        PackageItemData packageItemData = null;

        GamePackageItemModel packageItemModel = null;

        foreach (var pair in shopItemDic)
        {
            if (pair.Value.Category != ShopCategory.Package)
            { 
                continue; 
            }
            packageItemData = gameData.GetPackageItemData(pair.Value.ItemRef.ItemID);
            packageItemModel = new GamePackageItemModel(pair.Key, pair.Value, packageItemData);

            this.packageItemList.Add(packageItemModel);
            this.packageItemDic.Add(packageItemModel.ItemCategory, packageItemModel);
        }

        foreach (var pair in this.packageItemList)
        {
            // Copied into a local so each lambda keeps its own model.
            GamePackageItemModel currentItem = pair;
            pair.BuyCommand = new RelayCommand(() => BuyShopItem(currentItem));
        }
    }

    /// <summary>
    /// One model per static character, stored in both the list and the dictionary under the data
    /// key.
    /// </summary>
    private void SetCharacterItemListData()
    {   
        Dictionary<string, CharacterItemData> dict = GameDataSet.Instance.characterItemDataDictionary;
        CharacterItemModel curMode = null;
        foreach (var pair in dict)
        {
            curMode = new CharacterItemModel(pair.Value);
            characterItemList.Add(curMode);
            characterItemDic.Add(pair.Key, curMode);
        }
    }

    private void SetMechaItemListData()
    {
        Dictionary<string, MechaItemData> dict = GameDataSet.Instance.MechaItemDataDictionary;
        MechaItemModel curMode = null;
        foreach (var pair in dict)
        {
            curMode = new MechaItemModel(pair.Value);
            mechaItemList.Add(curMode);
            mechaItemDic.Add(pair.Key, curMode);
        }
    }

    /// <summary>
    /// The list is sorted once here, and again in GetOwnedPetItem after server data arrives.
    /// </summary>
    private void SetPetItemModelListData()
    {
        Dictionary<string, PetItemData> dict = GameDataSet.Instance.petItemDataDictionary;
        PetItemModel curMode = null;
        foreach (var pair in dict)
        {
            curMode = new PetItemModel(pair.Value);
            petItemList.Add(curMode);
            petItemDic.Add(pair.Key, curMode);
        }
        petItemList.Sort();
    }

    /// <summary>
    /// Fragments get only a dictionary here. fragmentItemList is filled by AddFragmentItem as the
    /// server reports fragments.
    /// </summary>
    private void SetFragmentModelDicData()
    {
        var dict = GameDataSet.Instance.fragmentItemDataDictionary;

        FragmentItemModel curMode = null;
        foreach(var pair in dict)
        {
            curMode = new FragmentItemModel(pair.Value);
            fragmentItemDic.Add(pair.Key, curMode);
        }
    }

    /// <summary>
    /// 获得某个碎片的数量
    /// </summary>
    public int GetFragmentItemCount(string itemID)
    {
        if (!fragmentItemDic.ContainsKey(itemID))
        {
            return 0;
        }

        return fragmentItemDic[itemID].FragmentCount;
    }

    /// <summary>
    /// 获取相应的碎片的消息
    /// </summary>
    public FragmentItem GetFragmentMessage(string itemID)
    {
        if (!fragmentItemDic.ContainsKey(itemID))
        {
            return null;
        }

        return fragmentItemDic[itemID].NestFragmentMsg;
    }

    /// <summary>
    /// Adds the capacities of the current character and mecha, which are read without a null check,
    /// so both must be set first. The pet is optional. The toast shows the total when
    /// InstanceManager exists, and the notification name must match the TotalFighting property for
    /// bindings to update.
    /// </summary>
    public void UpdateFighting()
    {
        totalFighting = currentCharacterItem.FightingCapacity;

        totalFighting += currentMechaItem.FightingCapacity;

        if (currentPetItem != null)
        {
            totalFighting += currentPetItem.FightingCapacity;
        }

        if (InstanceManager.Instance)
        {
            InstanceManager.Instance.toast.ShowFighting(totalFighting);
        }
        NotifyPropertyChanged("TotalFighting");
    }

    public void Modify(GameDataSourceModel sourceModel)
    {
    }


    #region SOUND

    /// <summary>
    /// Plays nothing when no GameAudioManager is available, so callers need not check.
    /// </summary>
    private void PlayPayAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Pay_Click);
        }
    }

    private void PlayUpgradeAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Upgrade);
        }
    }

    #endregion
}
