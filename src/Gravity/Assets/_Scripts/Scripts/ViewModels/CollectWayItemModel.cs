/*
 * View model for one way of obtaining an item. It wraps a CollectWayItemData record looked up by
 * item id in GameDataSet. Title and Desc read straight from that record. EnableGotoButton compares
 * the record's level with the player's unlocked levels. GotoCommand first switches the shop tab,
 * then opens the record's panel after unlock checks and after hiding main-menu models and cameras.
 * CompareTo puts reachable entries ahead of locked ones.
 */
using System;
using Gravity.IxvoVia;
using Gravity.DataBinding;
using UnityEngine;

public class CollectWayItemModel : Gravity.DataBinding.BindableObject, IComparable
{
	public CollectWayItemModel(string itemID) 
	{
		// An empty id only logs an error; the lookup below still runs with it.
		if (string.IsNullOrEmpty (itemID)) {
			Debug.LogError ("data is null");
		}
		nestObtainWayItemData = Gravity.IxvoVia.GameDataSet.Instance.GetCollectWayItemData(itemID);

		GotoCommand = new RelayCommand (GotoAction);
		ClickTipCommand = new RelayCommand (ClickTipAction);
	}

	private int clickGoToButton;
	/// <summary>
	/// GotoAction raises this to 1 and at once resets it to 0. Each assignment goes through
	/// SetProperty, so a binding can react to every click.
	/// </summary>
	public int ClickGoToButton {
		get {
			return clickGoToButton;
		}
		set {
			SetProperty<int>(ref clickGoToButton, value, "ClickGoToButton");
		}
	}

	#region Bind Property
	private CollectWayItemData nestObtainWayItemData;
	public string Title 
	{
		get 
		{
			return nestObtainWayItemData.Title;
		}
	}

	public string Desc
	{
		get 
		{
			return nestObtainWayItemData.Description;
		}
	}

	public bool EnableGotoButton
	{
		get 
		{
            // With no GameStateManager the button counts as disabled. Otherwise a level id equal
            // to the unlocked count is reachable: LevelID 5 with UnlockedLevels 5 gives true.
            if (GameStateManager.Instance == null) return false;
			return nestObtainWayItemData.LevelID <= GameStateManager.Instance.StateMsg.UnlockedLevels;
		}
	}

	#endregion

	#region Commond
	public ICommand GotoCommand{get; private set;}

	public ICommand ClickTipCommand{get; private set;}
	#endregion

	private void GotoAction()
	{
		ClickGoToButton++;
		ClickGoToButton = 0;

		// The shop tab is chosen before any panel opens, so the shop panel shows that tab. Page
		// types not listed leave the shop's current tab unchanged.
		if (nestObtainWayItemData.PageName != OpenPageType.None) {
			InstanceManager _instance = InstanceManager.Instance;
			switch (nestObtainWayItemData.PageName) {
			case OpenPageType.ShopGold:
				{
					_instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopGold;
					break;
				}

			case OpenPageType.ShopDiamond:
				{
					_instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopDiamond;
					break;
				}

			case OpenPageType.ShopHeart:
				{
					_instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopHeart;
					break;
				}

			case OpenPageType.ShopPackage:
				{
					_instance.shopViewModel.PageType = ShopViewModel.ShopPageType.ShopPackage;
					break;
				}

			default:
				{
					break;
				}
			}

		}

		// Without a panel name the action ends here, after any shop tab change.
		if (string.IsNullOrEmpty (nestObtainWayItemData.PanelName)) {
			return;
		}

		TutorialGuideManagerIxvoVia _instance1 = TutorialGuideManagerIxvoVia.Instance;
		// Three panel names are gated. EndlessPanel needs UnlockEndlessMode, while LuckDrawPanel
		// and PetPanel both need UnlockPetAnimation. A locked panel shows a toast and opens
		// nothing.
		if (nestObtainWayItemData.PanelName == "EndlessPanel") {
			bool isUnlock = _instance1.CheckIsUnlocked (ConditionTutorialStage.UnlockEndlessMode);
			if (!isUnlock) {
				InstanceManager.Instance.toast.ShowGeneralText (GameDataSet.GetHintText ("EndlessLocked"));
				return;
			}
		}

        if (nestObtainWayItemData.PanelName == "LuckDrawPanel")
        {
            bool isUnlock = _instance1.CheckIsUnlocked(ConditionTutorialStage.UnlockPetAnimation);
            if (!isUnlock)
            {
                InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetLocked"));
                return;
            }
        }

        if (nestObtainWayItemData.PanelName == "PetPanel")
        {
            bool isUnlock = _instance1.CheckIsUnlocked(ConditionTutorialStage.UnlockPetAnimation);
            if (!isUnlock)
            {
                InstanceManager.Instance.toast.ShowGeneralText(GameDataSet.GetHintText("PetLocked"));
                return;
            }
        }
        // Without a ScreenManager nothing opens. Otherwise the mecha and preview model groups and
        // two camera groups are switched off before the panel is entered.
        if (ScreenManager.Instance != null) 
		{
			GameMainMenuModelManager.GetInstance ().ActiveModelGroup ("MechaModel", false);
			GameMainMenuModelManager.GetInstance ().ActiveModelGroup ("PreviewModel", false);

			MainMenuCameraGroupManager.GetInstance ().SetCameraGroupActive ("CharacterPanel", false);
			MainMenuCameraGroupManager.GetInstance ().SetCameraGroupActive ("MechaEvolveCamera", false);

			ScreenManager.Instance.EnterMenu (nestObtainWayItemData.PanelName);
		}
	}

	private void ClickTipAction()
	{

	}

	/// <summary>
	/// Returns -1 when only this entry is enabled, 1 when only the other is, and 0 when both match,
	/// so an ascending sort lists reachable ways first. A non-model argument returns 1.
	/// EnableGotoButton is read again on every comparison.
	/// </summary>
	public int CompareTo(object obj)
	{
		CollectWayItemModel other = obj as CollectWayItemModel;
		if (other == null) {
			return 1;
		}

		if (EnableGotoButton && !other.EnableGotoButton) {
			return -1;
		}

		if (!EnableGotoButton && other.EnableGotoButton) {
			return 1;
		}

		return 0;
	}
}
