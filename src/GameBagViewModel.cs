/*
 * Drives a bag screen through data binding: it exposes tab, empty-list and panel flags plus
 * commands, and wires click commands onto every item in BagManager's collected-item list. Clicking
 * an item opens its detail panel and remembers it as the selected item. The sell panel then
 * adjusts a count and running price against that item. Confirming sends a sell request to the
 * server, and the reply event closes the panel and zeroes both values on success. OnDestroy undoes
 * each binding source, event handler and item command that Start set up.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameBagViewModel : BindableMonoBehaviour
{
	private const string GameBagViewModelString = "GameBagViewModel";

	private const string SelectedBagItemInfoString = "SelectedBagItemInfo";

	/// <summary>
	/// Display model for the picked item, registered as its own binding source and refreshed
	/// through SetGameBagItemInfo whenever the selection or sell count changes.
	/// </summary>
	private BagItemSellItemModel selectedBagItemInfo;

	/// <summary>
	/// Set only by ClickBagItemAction; the add, reduce and confirm actions all read the item's
	/// count, price, type and ID from it.
	/// </summary>
	private IBagItemCollect selectedItem;

	/// <summary>
	/// True only when this instance registered BagManager itself, so OnDestroy removes a shared
	/// source just when this view model added it.
	/// </summary>
	private bool addedBagSource;

	/// <summary>
	/// Kept between 0 and selectedItem.Count by the add and reduce actions.
	/// </summary>
	private int sellBagItemCount;

	/// <summary>
	/// Running total of SellPrices for each unit added, so it stays SellBagItemCount times the
	/// selected item's unit price.
	/// </summary>
	private int sellBagItemPrices;

	private bool enableAllTab;

	private bool isEmptyForAllTabContent;

	private bool enableFragmentTab;

	private bool isEmptyForFragmentTabContent;

	private bool enablePropTab;

	private bool isEmptyForPropTabContent;

	private bool enableEquipmentTab;

	private bool isEmptyForEquipmentTabContent;

	private bool enableDetailContent;

	private bool enableSellContent;

	[Header("Args")]
	public float delayTime = 0.3f;

	public int perAddItemCount = 10;

	public string sellSuccessTipText = "出售成功!";

	public BagItemSellItemModel SelectedBagItemInfo
	{
		get
		{
			return this.selectedBagItemInfo;
		}
	}

	public int SellBagItemCount
	{
		get
		{
			return this.sellBagItemCount;
		}
		set
		{
			this.SetProperty<int>(ref this.sellBagItemCount, value, "SellBagItemCount");
		}
	}

	public int SellBagItemPrices
	{
		get
		{
			return this.sellBagItemPrices;
		}
		set
		{
			this.SetProperty<int>(ref this.sellBagItemPrices, value, "SellBagItemPrices");
		}
	}

	public bool EnableAllTab
	{
		get
		{
			return this.enableAllTab;
		}
		set
		{
			this.SetProperty<bool>(ref this.enableAllTab, value, "EnableAllTab");
		}
	}

	public bool IsEmptyForAllTabContent
	{
		get
		{
			return this.isEmptyForAllTabContent;
		}
		set
		{
			this.SetProperty<bool>(ref this.isEmptyForAllTabContent, value, "IsEmptyForAllTabContent");
		}
	}

	public bool EnableFragmentTab
	{
		get
		{
			return this.enableFragmentTab;
		}
		set
		{
			this.SetProperty<bool>(ref this.enableFragmentTab, value, "EnableFragmentTab");
		}
	}

	public bool IsEmptyForFragmentTabContent
	{
		get
		{
			return this.isEmptyForFragmentTabContent;
		}
		set
		{
			this.SetProperty<bool>(ref this.isEmptyForFragmentTabContent, value, "IsEmptyForFragmentTabContent");
		}
	}

	public bool EnablePropTab
	{
		get
		{
			return this.enablePropTab;
		}
		set
		{
			this.SetProperty<bool>(ref this.enablePropTab, value, "EnablePropTab");
		}
	}

	public bool IsEmptyForPropTabContent
	{
		get
		{
			return this.isEmptyForPropTabContent;
		}
		set
		{
			this.SetProperty<bool>(ref this.isEmptyForPropTabContent, value, "IsEmptyForPropTabContent");
		}
	}

	public bool EnableEquipmentTab
	{
		get
		{
			return this.enableEquipmentTab;
		}
		set
		{
			this.SetProperty<bool>(ref this.enableEquipmentTab, value, "EnableEquipmentTab");
		}
	}

	public bool IsEmptyForEquipmentTabContent
	{
		get
		{
			return this.isEmptyForEquipmentTabContent;
		}
		set
		{
			this.SetProperty<bool>(ref this.isEmptyForEquipmentTabContent, value, "IsEmptyForEquipmentTabContent");
		}
	}

	public bool EnableDetailContent
	{
		get
		{
			return this.enableDetailContent;
		}
		set
		{
			this.SetProperty<bool>(ref this.enableDetailContent, value, "EnableDetailContent");
		}
	}

	public bool EnableSellContent
	{
		get
		{
			return this.enableSellContent;
		}
		set
		{
			this.SetProperty<bool>(ref this.enableSellContent, value, "EnableSellContent");
		}
	}

	public ICommand EnterGameBagPanelCommand
	{
		get;
		private set;
	}

	public ICommand ExitBagPanelCommand
	{
		get;
		private set;
	}

	public ICommand EnableAllTabCommand
	{
		get;
		private set;
	}

	public ICommand EnableFragmentTabCommand
	{
		get;
		private set;
	}

	public ICommand EnablePropTabCommand
	{
		get;
		private set;
	}

	public ICommand EnableEquipmentTabCommand
	{
		get;
		private set;
	}

	public ICommand ExitBagItemDetailCommand
	{
		get;
		private set;
	}

	public ICommand ExitBagItemSellCommand
	{
		get;
		private set;
	}

	public ICommand OpenSellDetailCommand
	{
		get;
		private set;
	}

	public ICommand OpenCollectDetailCommand
	{
		get;
		private set;
	}

	public ICommand ConfirmSellItemCommand
	{
		get;
		private set;
	}

	public ICommand AddSellBagItemCountCommnad
	{
		get;
		private set;
	}

	public ICommand ReduceSellBagItemCountCommnad
	{
		get;
		private set;
	}

	private void Start()
	{
		// Runs before anything else so every item already in the bag has click and icon commands
		// before the view binds to it.
		this.LoadData();
		this.selectedBagItemInfo = new BagItemSellItemModel();
		this.EnterGameBagPanelCommand = new RelayCommand(delegate
		{
		}, null);
		this.ExitBagPanelCommand = new RelayCommand(delegate
		{
			ScreenManager.Instance.ExitCurrentMenu();
		}, null);
		this.EnableAllTabCommand = new RelayCommand(new Action(this.ClickAllTab), null);
		this.EnableFragmentTabCommand = new RelayCommand(new Action(this.ClickFragmentTab), null);
		this.EnablePropTabCommand = new RelayCommand(new Action(this.ClickPropTab), null);
		this.EnableEquipmentTabCommand = new RelayCommand(new Action(this.ClickEquipmentTab), null);
		this.ExitBagItemDetailCommand = new RelayCommand(delegate
		{
			this.EnableDetailContent = false;
		}, null);
		this.ExitBagItemSellCommand = new RelayCommand(new Action(this.ClickExitSellDetail), null);
		this.OpenSellDetailCommand = new RelayCommand(new Action(this.ClickOpenSellDetail), null);
		this.OpenCollectDetailCommand = new RelayCommand(new Action(this.OpenCollectDetailAction), null);
		this.AddSellBagItemCountCommnad = new RelayCommand(new Action(this.AddSellBagItemCountAction), null);
		this.ReduceSellBagItemCountCommnad = new RelayCommand(new Action(this.ReduceSellBagItemCountAction), null);
		this.ConfirmSellItemCommand = new RelayCommand(new Action(this.ConfirmSellItemAction), null);
		// Every command is assigned before the view model is registered as a binding source; these
		// auto-properties raise no change notification of their own.
		BindingManager bindingManager = BindingManager.Instance;
		if (bindingManager != null)
		{
			bindingManager.AddSource(this, GameBagViewModelString);
			bindingManager.AddSource(this.selectedBagItemInfo, SelectedBagItemInfoString);
			// Skips registration when another owner has already added the "GameBagManager" source,
			// which leaves addedBagSource false.
			if (BagManager.Instance != null && bindingManager.GetSource("GameBagManager") == null)
			{
				bindingManager.AddSource(BagManager.Instance, "GameBagManager");
				addedBagSource = true;
			}
		}
		if (ClientService.Instance != null)
		{
			// Server replies to SellItem arrive through this handler; OnDestroy removes the same
			// handler again.
			ClientService.Instance.ReplySellItemEvent += new Action<InventoryResult>(this.Instance_ReplySellItemEvent);
		}
	}

	private void OnDestroy()
	{
		// Clears the item commands first, because their closures point back at this instance.
		this.UnloadData();
		BindingManager bindingManager = BindingManager.Instance;
		if (bindingManager != null)
		{
			if (addedBagSource && BagManager.Instance != null)
			{
				bindingManager.RemoveSource(BagManager.Instance);
			}
			bindingManager.RemoveSource(this.selectedBagItemInfo);
			bindingManager.RemoveSource(this);
		}
		if (ClientService.Instance != null)
		{
			ClientService.Instance.ReplySellItemEvent -= new Action<InventoryResult>(this.Instance_ReplySellItemEvent);
		}
	}

	/// <summary>
	/// Opens on the all-items tab, which also refreshes its empty-list flag.
	/// </summary>
	private void EnterBagPanel()
	{
		this.ClickAllTab();
	}

	private void ExitBagPanel()
	{
	}

	private void ClickAllTab()
	{
		this.EnableAllTab = true;
		this.EnableFragmentTab = false;
		this.EnablePropTab = false;
		this.EnableEquipmentTab = false;
		// Each tab handler turns its own tab on and the other three off, then recomputes only its
		// own empty flag.
		this.IsEmptyForAllTabContent = this.IsShowEmptyTextTip<IBagItemCollect>(BagManager.Instance.BagItemCollectList);
	}

	private void ClickFragmentTab()
	{
		this.EnableAllTab = false;
		this.EnableFragmentTab = true;
		this.EnablePropTab = false;
		this.EnableEquipmentTab = false;
		this.IsEmptyForFragmentTabContent = this.IsShowEmptyTextTip<FragmentItemModel>(BagManager.Instance.FragmentItemList);
	}

	private void ClickPropTab()
	{
		this.EnableAllTab = false;
		this.EnableFragmentTab = false;
		this.EnablePropTab = true;
		this.EnableEquipmentTab = false;
		this.IsEmptyForPropTabContent = this.IsShowEmptyTextTip<GameShopPowerUpItemModel>(BagManager.Instance.PowerUpAlreadHaveItemList);
	}

	private void ClickEquipmentTab()
	{
		this.EnableAllTab = false;
		this.EnableFragmentTab = false;
		this.EnablePropTab = false;
		this.EnableEquipmentTab = true;
		this.IsEmptyForEquipmentTabContent = this.IsShowEmptyTextTip<MechaItemModel>(BagManager.Instance.MechaItemList);
	}

	/// <summary>
	/// Clears all four empty flags before checking, so only the tab being opened can show an empty
	/// tip. A null list counts as not empty. For example, an empty MechaItemList leaves only
	/// IsEmptyForEquipmentTabContent true.
	/// </summary>
	private bool IsShowEmptyTextTip<T>(IList<T> list)
	{
		this.IsEmptyForAllTabContent = false;
		this.IsEmptyForFragmentTabContent = false;
		this.IsEmptyForPropTabContent = false;
		this.IsEmptyForEquipmentTabContent = false;
		if (list == null)
		{
			return false;
		}
		return list.Count < 1;
	}

	private void OpenCollectDetailAction()
	{
	}

	private void Instance_ReplySellItemEvent(InventoryResult result)
	{
		// Any result other than Success leaves the sell panel open with its count and price
		// unchanged.
		if (result == InventoryResult.Success)
		{
			this.EnableSellContent = false;
			this.SellBagItemCount = 0;
			this.SellBagItemPrices = 0;
		}
	}

	private void AddSellBagItemCountAction()
	{
		if (this.selectedItem == null)
		{
			return;
		}
		// Caps the count at the owned amount. With Count 3 and a unit price of 50, three clicks
		// give count 3 and price 150, and a fourth click does nothing.
		if (this.selectedItem.Count - this.SellBagItemCount > 0)
		{
			this.SellBagItemCount++;
			this.SellBagItemPrices += this.selectedItem.SellPrices;
			this.SelectedBagItemInfo.SetGameBagItemInfo(this.selectedItem);
		}
	}

	private void ReduceSellBagItemCountAction()
	{
		if (this.selectedItem == null)
		{
			return;
		}
		// Stops at zero, so the price only ever drops by prices that were added earlier.
		if (this.SellBagItemCount > 0)
		{
			this.SellBagItemCount--;
			this.SellBagItemPrices -= this.selectedItem.SellPrices;
			this.SelectedBagItemInfo.SetGameBagItemInfo(this.selectedItem);
		}
	}

	private void ClickBagItemAction(IBagItemCollect bagItem)
	{
		if (bagItem == null)
		{
			return;
		}
		// Remembers the clicked item for the sell actions and copies its data into the bound
		// display model.
		this.EnableDetailContent = true;
		this.selectedItem = bagItem;
		this.SelectedBagItemInfo.SetGameBagItemInfo(bagItem);
	}

	private void ClickExitSellDetail()
	{
		// The panel is always hidden; the count and price are reset only when an item has been
		// selected.
		this.EnableSellContent = false;
		if (this.selectedItem == null)
		{
			return;
		}
		this.SellBagItemCount = 0;
		this.SellBagItemPrices = 0;
	}

	private void ClickOpenSellDetail()
	{
		if (this.selectedBagItemInfo == null)
		{
			return;
		}
		// Resets only the price, then swaps the detail panel for the sell panel.
		this.SellBagItemPrices = 0;
		this.EnableDetailContent = false;
		this.EnableSellContent = true;
	}

	private void ConfirmSellItemAction()
	{
		// A sell needs at least one unit chosen; the outcome comes back later through
		// Instance_ReplySellItemEvent.
		if (this.SellBagItemCount < 1)
		{
			return;
		}
		if (ClientService.Instance != null)
		{
			ClientService.Instance.ServerService.SellItem(this.selectedItem.ItemType, this.selectedItem.ItemID, this.SellBagItemCount);
		}
	}

	private void ClickIconAction(IBagItemCollect item)
	{
		if (item == null)
		{
			return;
		}
		// Builds message-box arguments from the item, with BagDesc filling both the level and
		// description fields and an empty result callback.
		MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs
		{
			titleText = "提示",
			frameBgName = "bag_bg2",
			iconBgName = item.IconBgName,
			iconName = item.IconName,
			count = item.Count.ToString(),
			iconObjectName = item.Name,
			level = item.BagDesc,
			iconObjectDesc = item.BagDesc
		};
		args.resultCallback = delegate(MessageBoxResult result)
		{
		};
	}

	public void LoadData()
	{
		BagManager bagManager = BagManager.Instance;
		// Gives every collected item its commands; items that already have them keep the existing
		// ones.
		foreach (IBagItemCollect bagItem in bagManager.BagItemCollectList)
		{
			this.SetBagItemCommand(bagItem);
		}
	}

	public void UnloadData()
	{
		BagManager bagManager = BagManager.Instance;
		if (bagManager != null)
		{
			foreach (IBagItemCollect bagItem in bagManager.BagItemCollectList)
			{
				// Drops the commands so the shared item objects no longer hold closures over this
				// destroyed view model.
				bagItem.ClickCommand = null;
				bagItem.ClickIconCommand = null;
			}
		}
	}

	public void SetBagItemCommand(IBagItemCollect bagItem)
	{
		// Each command is only assigned when empty, so repeated calls never replace commands an
		// item already has. Each closure captures the bagItem of its own call.
		if (bagItem.ClickCommand == null)
		{
			bagItem.ClickCommand = new RelayCommand(delegate
			{
				this.ClickBagItemAction(bagItem);
			}, null);
		}
		if (bagItem.ClickIconCommand == null)
		{
			bagItem.ClickIconCommand = new RelayCommand(delegate
			{
				this.ClickIconAction(bagItem);
			}, null);
		}
	}
}
