/*
 * Drives login to the game server as a loading task, or falls back to offline play. StartTask runs
 * Login, which initialises the network core and requests inventory, player and state data one
 * frame apart before connecting. Replies for connection, version, login and account creation
 * arrive as events and move CurrentState forward. A timeout, failed connection, refused login or
 * failed account creation calls ChangeToOffline. The task reports done only when the
 * tutorial-state reply arrives, which also picks the MainMenu scene for loadingTask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using Gravity.Platform;
using UnityEngine;

public class GameLogin : BindableMonoBehaviour, ITask
{
	private static readonly Gravity.ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// Divisor for progress. With six states the last one, EnterGame, gives 5/6, so progress only
	/// reaches 1 when done is set.
	/// </summary>
	private const int StateCount = 6;

	/// <summary>
	/// Seconds allowed after the version request before OnNetworkTimeout sends the game offline.
	/// </summary>
	private const float NetworkTimeout = 10f;

	private enum State
	{
		ChooseServer,
		ConnectToServer,
		CheckVersion,
		TryLogin,
		CreateAccount,
		EnterGame,
	}

	public List<string> serverList;
	public GameObject store;

	/// <summary>
	/// Index into serverList. The setter also saves it to PlayerPrefs.
	/// </summary>
	private int serverIndex = 0;
	public int ServerIndex
	{
		get { return serverIndex; }
		set
		{
			SetProperty(ref serverIndex, value);
			PlayerPrefs.SetInt("IxvoVia.ServerIndex", serverIndex);
		}
	}

	public List<string> ServerList
	{
		get { return serverList; }
		set { SetProperty(ref serverList, value); }
	}

	private bool enableServerList;
	public bool EnableServerList
	{
		get { return enableServerList; }
		set { SetProperty(ref enableServerList, value); }
	}

	public int clientVersion = 1;

	/// <summary>
	/// Handle of the scheduled timeout. It is null when none is running, which StopTimeout relies
	/// on.
	/// </summary>
	private IEnumerator timeoutTask;

	public SceneLoadingTask loadingTask;

	State currentState;
	public float chooseServerTime = 2f;

	private State CurrentState
	{
		get { return currentState; }
		set
		{
			currentState = value;
			// Example: TryLogin is 3, so progress becomes 3 / 6 = 0.5.
			progress = (int)currentState / (float)StateCount;
		}
	}

	private float progress;
	public float Progress
	{
		get
		{
			return progress;
		}
	}

	private bool done;
	public bool IsDone
	{
		get { return done; }
	}

    public string messageBoxName = "MessageBoxYesNoPanel";
	private void Start()
	{
		ClientNetworkService.Instance.ReplyLoginEvent += Instance_ReplyLoginEvent;
		ClientNetworkService.Instance.ReplyCreateAccountEvent += Instance_ReplyCreateAccountEvent;
		ClientNetworkService.Instance.ReplyGetServerVersionEvent += Instance_ReplyGetServerVersionEvent;
		ClientService.Instance.ReplyGetTriggerTutorialStateEvent += Instance_ReplyGetTriggerTutorialStateEvent;
        ConnectionController.Instance.ConnectionTimeout += OnConnectionTimeout;
        ConnectionController.Instance.Connected += OnConnected;

		var bmInstance = BindingManager.Instance;
		bmInstance.AddSource(this, "GameLogin");
        EnableServerList = false;
	}

	private void OnDestroy()
    {
		// 当输入Alt+F4关闭game，binding manager have been released
		var bmInstance = BindingManager.Instance;
		if (bmInstance != null)
		{
			bmInstance.RemoveSource(this);
		}

		ClientNetworkService.Instance.ReplyLoginEvent -= Instance_ReplyLoginEvent;
		ClientNetworkService.Instance.ReplyCreateAccountEvent -= Instance_ReplyCreateAccountEvent;
		ClientNetworkService.Instance.ReplyGetServerVersionEvent -= Instance_ReplyGetServerVersionEvent;
		ClientService.Instance.ReplyGetTriggerTutorialStateEvent -= Instance_ReplyGetTriggerTutorialStateEvent;
		// 当输入Alt+F4关闭game，ConnectionController have been released
		if (ConnectionController.Instance != null)
		{
			ConnectionController.Instance.ConnectionTimeout -= OnConnectionTimeout;
			ConnectionController.Instance.Connected -= OnConnected;
		}
	}

    /// <summary>
    /// Shared fallback: starts the local game, disables and drops the network, cancels the timeout
    /// and initialises the tutorial guide.
    /// </summary>
    private void ChangeToOffline()
    {
        CurrentState = State.EnterGame;
        LocalServerService.Instance.BeginGame();

        ConnectionController.Instance.DisableNetwork = true;
        ConnectionController.Instance.Disconnect();
        StopTimeout();
        TutorialGuideManagerIxvoVia.Instance.Init();
    }

	private void OnNetworkTimeout()
	{
		logger.Info("Network Timeout");
        ChangeToOffline();
	}

	private void OnConnectionTimeout()
	{
		logger.Info("Connection Timeout");
        ChangeToOffline();
	}

	private void OnConnected()
	{
		CurrentState = State.CheckVersion;
		ClientNetworkService.Instance.ServerService.GetServerVersion();
		// This timeout is cancelled only by a successful login, a version mismatch or going
		// offline.
		StartTimeout(() => { OnNetworkTimeout(); });
	}

	private void Instance_ReplyLoginEvent(LoginResult result)
	{
		// An unknown username means no account exists for this device. An account is created with
		// the device identifier, and login is retried once the create-account reply succeeds.
		if (result == LoginResult.InvalidUsername)
		{
			var uid = SystemInfo.deviceUniqueIdentifier;
			Debug.LogFormat("Create new account {0}", uid);
			CurrentState = State.CreateAccount;
			ClientNetworkService.Instance.ServerService.CreateAccount(uid);
		}
		else if (result != LoginResult.Success)
		{
			Debug.LogFormat("Login failed {0}", result);
            ChangeToOffline();
		}
		else
		{
			var pInfo = new PlatformInfo();
			pInfo.channelID = SystemUtility.Instance.GetChannelID();
			// Every platform other than iPhone is reported as Android.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				pInfo.devicePlatform = DevicePlatform.iOS;
			}
			else
			{
				pInfo.devicePlatform = DevicePlatform.Android;
			}
			pInfo.dataEyeID = DCAgent.getUID();
			ClientNetworkService.Instance.ServerService.SetPlatformInfo(pInfo);
			CurrentState = State.EnterGame;
            TutorialGuideManagerIxvoVia.Instance.Init();
			StopTimeout();
		}
	}

	private void Instance_ReplyCreateAccountEvent(AccountResult result, string uid)
	{
		if (result != AccountResult.Success)
		{
			Debug.LogFormat("Create account failed {0}", result);
            ChangeToOffline();
		}
		else
		{
			CurrentState = State.TryLogin;
			ConnectionController.Instance.SessionController.Login();
		}
	}

	private void Instance_ReplyGetTriggerTutorialStateEvent(uint state)
	{
        // Final step of the login flow: sets the popup condition and the next scene, then marks
        // the task complete.
        PlayerCharacter.Instance.needPopupCondition = PopupCondition.StartGame;
        loadingTask.sceneName = "MainMenu";
        loadingTask.sceneName = "MainMenu";
		done = true;
		progress = 1f;
	}

	private void Instance_ReplyGetServerVersionEvent(int serverVersion)
	{
		// On a mismatch the timeout is stopped, so the player can choose in the message box
		// without being sent offline.
		if (clientVersion != serverVersion)
		{
            StopTimeout();
            var args = new MessageBoxManager.MessageBoxArgs();
            args.titleText = "版本更新提示";
            args.messageText = "请更新游戏到最新版本";
            args.noText = "退出游戏";
            args.yesText = "离线模式";
            args.resultCallback = OnMessageBox;
            MessageBoxManager.Instance.Open(messageBoxName, args);
		}
		else
		{
			CurrentState = State.TryLogin;
			ConnectionController.Instance.SessionController.Login();
		}
	}

    void OnMessageBox(MessageBoxResult result)
    {
        // No is labelled as quitting and Yes as offline mode, matching the texts set in
        // Instance_ReplyGetServerVersionEvent.
        if (result == MessageBoxResult.No)
        {
            Application.Quit();
        }
        else
        {
            ChangeToOffline();
        }
        MessageBoxManager.Instance.Close(messageBoxName, true);
    }

	public void StartTask()
	{
		// The store object is activated before login begins.
		store.SetActive(true);
		StartCoroutine(Login());
	}

	IEnumerator Login()
	{
		var config = MasterServer.Instance.currentConfig;
		CurrentState = State.ConnectToServer;
		var serverHost = config.gameServer;
		var serverPort = config.gameServerPort;
		// When the game server is disabled, the core is initialised without a host and the task
		// goes offline after the data requests.
		if (config.enableGameServer)
		{
			NetworkCore.Instance.Init(serverHost, serverPort);
		}
		else
		{
			NetworkCore.Instance.Init();
		}

		yield return null;

		// load game data and cached
		GameDataManager.GetInstance();
		yield return null;
		var server = ClientService.Instance.ServerService;
		server.GetInventoryData();
		yield return null;
		server.GetPlayerData();
		yield return null;
		server.GetStateData();
		yield return null;

		if (config.enableGameServer)
		{
			// If Connect returns false the task goes offline at once. Otherwise it continues in
			// OnConnected or OnConnectionTimeout.
			var result = ConnectionController.Instance.Connect();
			if (!result)
			{
				ChangeToOffline();
			}
		}
		else
		{
			ChangeToOffline();
		}
	}

	private void StartTimeout(Action action)
	{
		logger.Info("StartTimeout");
		// A second start only logs an error; the new scheduled action then replaces the stored
		// handle.
		if (timeoutTask != null)
		{
			logger.Error("Task is already started");
		}
		timeoutTask = TimeService.Instance.CreateScheduledAction(action, TimeSpan.FromSeconds(NetworkTimeout));
		TimeService.Instance.StartTask(timeoutTask);
	}

	private void StopTimeout()
	{
		logger.Info("StopTimeout");
		// Does nothing but log when no timeout is stored, so it can be called from several paths.
		if (timeoutTask != null)
		{
			TimeService.Instance.StopTask(timeoutTask);
			timeoutTask = null;
		}
	}
}
