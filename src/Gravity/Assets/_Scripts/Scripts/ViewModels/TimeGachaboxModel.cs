/*
 * View model for one timed gacha box slot. It wraps a GachaboxSlotState and the TimeGachaboxConfig
 * for that box type. It listens to the state's property changes, re-raises the derived property
 * names and refreshes the red-point mark. UpdateCountDown only sends a server request; the
 * countdown text changes only when FormatCountDown is called. ClaimCommnad chooses, by occupancy
 * and state, between opening the endless panel, starting the countdown, paying, claiming, or
 * asking the player to pay to open early.
 */
using System;
using UnityEngine;
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class TimeGachaboxModel : Gravity.DataBinding.BindableObject {
	public TimeGachaboxModel(GachaboxSlotState state) {
		nestState = state;
		nestConfig = GameDataSet.Instance.GetTimeGachaboxConfig (state.GachaboxType);

		ClaimCommnad = new RelayCommand (ClaimGachabox);

		// The subscription has to exist before CheckRedPoint, so later state changes keep the red
		// point in step. Nothing in this class detaches it.
		nestState.PropertyChanged += StatePropertyChanged;

		CheckRedPoint ();
	}

	private int clickOpenButton;
	public int ClickOpenButton {
		get {
			return clickOpenButton;
		}
		set {
			SetProperty<int>(ref clickOpenButton, value, "ClickOpenButton");
		}
	}

	/// <summary>
	/// Exposes the state enum as an int, the same value as OpenState.
	/// </summary>
	public int TutorialCondition { get { return (int)nestState.State; }}

	private GachaboxSlotState nestState;
	public GachaboxSlotState NestState { get { return nestState; } }

	private TimeGachaboxConfig nestConfig;
	public TimeGachaboxConfig NestConfig {
		get { return nestConfig; }
	}

	public string TotalTime {
		get {
			TimeSpan time = nestConfig.countDown;
			// Casting TotalHours keeps hours past a day from wrapping: a countdown of 1 day 2 h 5
			// min shows "26:05:00".
			return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}

	private string countDown;
	public string CountDown {
		get {
			return countDown;
		}
		set {
			SetProperty<string> (ref countDown, value, "CountDown");
		}
	}

	public bool CanClaim {
		get {
			return nestState.State == GachaboxOpenState.Complete;
		}
	}

	public bool IsOwnItem {
		get { return nestState.IsOccupy; }
	}

	public bool IsPendingState {
		get {
			return nestState.State == GachaboxOpenState.Pending;
		}
	}

	public bool IsCountdown {
		get {
			return nestState.State == GachaboxOpenState.Countdown;
		}
	}

	/// <summary>
	/// Same condition as CanClaim; both are re-raised together when State changes.
	/// </summary>
	public bool CanGetReward {
		get {
			return nestState.State == GachaboxOpenState.Complete;
		}
	}

	public int OpenState {
		get { return (int)nestState.State; }
	}

	public int Price {
		get { return nestConfig.payment.Price; }
	}

	public string CurrencyIcon {
		get { 
			return PlayerCharacter.ConvertMoneyTypeToIconName (nestConfig.payment.Currency);
		}
	}

	public ICommand ClaimCommnad { get; private set; }

	/// <summary>
	/// Only "IsOccupy" and "State" are handled. A State change raises all five derived names and
	/// then recomputes the red point; any other name is ignored.
	/// </summary>
	private void StatePropertyChanged(object sender, string propertyName) {
		if (propertyName == "IsOccupy") {
			NotifyPropertyChanged ("IsOwnItem");
		} else if (propertyName == "State") {
			NotifyPropertyChanged ("IsPendingState");
			NotifyPropertyChanged ("CanClaim");
			NotifyPropertyChanged ("IsCountdown");
			NotifyPropertyChanged ("CanGetReward");
			NotifyPropertyChanged ("OpenState");
			CheckRedPoint ();
		}
	}

	public void UpdateCountDown() {
		// Only a slot that is counting down asks the server. Purchase slots and unknown slots send
		// nothing.
		if (nestState.State != GachaboxOpenState.Countdown) {
			return;
		}

		IServerService service = ClientService.Instance.ServerService;
		switch (nestState.Slot) {
		case TimeGachaboxSlot.FreeSlot: {
				service.GetFreeSlotGachaboxCountDown (nestState.ItemID);
				break;
			}

		case TimeGachaboxSlot.NormalASlot:
		case TimeGachaboxSlot.NormalBSlot:
		case TimeGachaboxSlot.NormalCSlot:
		case TimeGachaboxSlot.NormalDSlot: {
				service.GetNormalSlotGachaboxCountDown (nestState.ItemID);
				break;
			}

		case TimeGachaboxSlot.PurchaseASlot:
		case TimeGachaboxSlot.PurchaseBSlot: {
				break;
			}

		default: {
				break;
			}
		}
	}

	/// <summary>
	/// remainTime is used only in Countdown. Pending shows the full duration, Complete shows zeros,
	/// and any other state leaves the text as it was. For example, 90 minutes left shows
	/// "01:30:00".
	/// </summary>
	public void FormatCountDown(TimeSpan remainTime) {
		if (nestState.State == GachaboxOpenState.Pending) {
			CountDown = TotalTime;
		} else if (nestState.State == GachaboxOpenState.Complete) {
			CountDown = "00:00:00";
		} else if (nestState.State == GachaboxOpenState.Countdown) {
			CountDown = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remainTime.TotalHours, remainTime.Minutes, remainTime.Seconds);
		}
	}

	private void ClaimGachabox() {
		// The pay sound plays on every press, even when the checks below stop the action.
		PlayPayAudio ();
		ClientService service = ClientService.Instance;

		TutorialGuideManagerIxvoVia _instance = TutorialGuideManagerIxvoVia.Instance;
		// An empty slot does not start anything. It needs the endless mode unlock and then only
		// opens the endless panel.
		if (!nestState.IsOccupy) {
			bool isUnlock = _instance.CheckIsUnlocked (ConditionTutorialStage.UnlockEndlessMode);
			if (!isUnlock) {
				InstanceManager.Instance.toast.ShowGeneralText (GameDataSet.GetHintText ("EndlessTreasureLocked"));
				return;
			}
		}

		// 弹出转蛋页面
		if (!nestState.IsOccupy) {
			ScreenManager.Instance.EnterMenu ("EndlessPanel");
			return;
		}

		// 开始转蛋的主方法
		ClickOpenButton++;
		ClickOpenButton = 0;
		// A pending purchase slot is paid for at once, while any other pending slot starts its
		// countdown. A complete box is claimed, and any remaining state goes to the paid-open
		// prompt.
		if (IsPendingState) {
			switch (nestState.Slot) {
			case TimeGachaboxSlot.PurchaseASlot:
			case TimeGachaboxSlot.PurchaseBSlot: {
					service.ServerService.PayTimeGachabox (nestState.ItemID);
					break;
				}
			default: {
					service.ServerService.StartTimeGachaboxCountdown (nestState.ItemID);
					break;
				}
			}

		} else if (CanClaim) {
			service.ServerService.ClaimTimeGachabox (nestState.ItemID);
		} else {
			PayGachabox ();
		}
	}

	private void PayGachabox() {
		MessageBoxManager.MessageBoxArgs messageBox = new MessageBoxManager.MessageBoxArgs ();

		string message;
		float diamond;
		int value;
		string iconName = PlayerCharacter.ConvertMoneyTypeToIconName(nestConfig.unitPayment.Currency);

		// Price is charged per remaining minute, rounded up. For a 60-minute box with 20.5 minutes
		// elapsed, 39.5 minutes remain; at a unit price of 2 the cost is ceil(79) = 79 and the
		// shown minutes are ceil(39.5) = 40.
		if (nestState.State == GachaboxOpenState.Countdown) {
			TimeSpan remain = TimeUtility.Now () - nestState.StartTime;
			remain = nestConfig.countDown - remain;
			diamond = (float)remain.TotalMinutes;
			value = Mathf.CeilToInt (diamond * nestConfig.unitPayment.Price);

			message = GameDataSet.GetHintText ("EndlessGachaboxOpenSecond");
			messageBox.messageText = string.Format (message, 
				Mathf.CeilToInt((float)remain.TotalMinutes), 
				iconName, 
				value);

			messageBox.titleText = GameDataSet.GetHintText ("Messagebox_Tip_TitleText");
			messageBox.noText = GameDataSet.GetHintText ("Btn_Text_Wait");
			messageBox.yesText = GameDataSet.GetHintText ("Btn_Text_Confirm");
		} 

		else if (nestState.State == GachaboxOpenState.Pending) {
			// A pending box is priced on the full duration, but the shown minutes are truncated
			// rather than rounded up.
			diamond = (float)nestConfig.countDown.TotalMinutes;
			value = Mathf.CeilToInt (diamond * nestConfig.unitPayment.Price);

			message = GameDataSet.GetHintText ("EndlessGachaboxPayUnlock");
			messageBox.messageText = string.Format (message, 
				(int)nestConfig.countDown.TotalMinutes,
				iconName,
				value);

			messageBox.titleText = GameDataSet.GetHintText ("Messagebox_Tip_TitleText");
			messageBox.noText = GameDataSet.GetHintText ("Btn_Text_Wait");
			messageBox.yesText = GameDataSet.GetHintText ("Btn_Text_Confirm");
		}

		else {
			// In any other state no dialog opens.
			return;
		}

		// The server is asked to pay only when the player answers Yes.
		messageBox.resultCallback = OnPayGachabox;
		MessageBoxManager.Instance.Open("GeneralTextMessagebox", messageBox);
	}

	private void OnPayGachabox(MessageBoxResult result) {
		if (result == MessageBoxResult.Yes) {
			ClientService.Instance.ServerService.PayTimeGachabox(nestState.ItemID);
		}
	}

	private void PlayConfirmAudio() {
		if (GameAudioManager.GetInstance ()) {
			GameAudioManager.GetInstance ().PlaySingleAudio (AudioName.Confirm_Click);
		}
	}

	private void PlayPayAudio() {
		// The sound plays only when an audio manager instance exists.
		if (GameAudioManager.GetInstance ()) {
			GameAudioManager.GetInstance ().PlaySingleAudio (AudioName.Pay_Click);
		}
	}

	/// <summary>
	/// Red-point rules by box type. A collect box is marked while occupied and not counting down. A
	/// free box is marked whenever it is not counting down. Any other type is marked only when
	/// complete. For example, a pending free box is marked.
	/// </summary>
	private void CheckRedPoint() {
		if (nestConfig.type == TimeGachaboxType.CollectGachabox) {
			if (IsOwnItem && !IsCountdown) {
				RedPointUtility.AddItem (BaseNodeType.TimeGachaboxItem, this);
			} else {
				RedPointUtility.RemoveItem (BaseNodeType.TimeGachaboxItem, this);
			}
		} else
		if (nestConfig.type == TimeGachaboxType.FreeGachabox) {
			if (IsCountdown) {
				RedPointUtility.RemoveItem (BaseNodeType.TimeGachaboxItem, this);
			} else {
				RedPointUtility.AddItem (BaseNodeType.TimeGachaboxItem, this);
			}
		} else {
			if (CanGetReward) {
				RedPointUtility.AddItem (BaseNodeType.TimeGachaboxItem, this);
			} else {
				RedPointUtility.RemoveItem (BaseNodeType.TimeGachaboxItem, this);
			}
		}
	}
}
