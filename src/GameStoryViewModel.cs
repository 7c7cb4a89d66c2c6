/*
 * Registers itself as a binding source at Start and removes it at OnDestroy, exposing one command
 * that opens the max-clear-level bundle popup and requests a main-menu ad.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;

public class GameStoryViewModel : BindableMonoBehaviour
{
	private const string bindName = "GameStoryViewModel";

	public ICommand OpenMaxLevelBundleCommand
	{
		get;
		private set;
	}

	private void Start()
	{
		this.RegisterCommand();
		BindUtility.AddSource(this, "GameStoryViewModel");
	}

	private void OnDestroy()
	{
		BindUtility.RemoveSource(this);
	}

	private void RegisterCommand()
	{
		this.OpenMaxLevelBundleCommand = new RelayCommand(new Action(this.OpenMaxLevelBundle), null);
	}

	private void OpenMaxLevelBundle()
	{
		// The two callbacks switch the level state machine to PauseState and NormalState
		// respectively.
		PopManager.Instance.PopItem(PopupCondition.Other, PackageCategoryFlag.MaxClearLevelBundle, delegate
		{
			LevelStateMachine.GetInstance().ChangeState("PauseState");
		}, delegate
		{
			LevelStateMachine.GetInstance().ChangeState("NormalState");
		});
		AdvertisementViewModel.ViewAd(AdCategory.MainMenuWait);
	}
}
