/*
 * Keeps the player's sound, ad and notification settings in one shared instance backed by Unity
 * PlayerPrefs. InitInstance should run first: it reads a stored flag and then either loads each
 * setting from PlayerPrefs or applies defaults. The volume and notification setters write through
 * to PlayerPrefs and save at once. Booleans are stored as the ints 1 and 0 by the two static
 * helpers.
 */
using UnityEngine;

public class GameSetting  {
	public const string SettingConfigString="InitConfig";
	public const string CloseAdsString="CloseAds";
	public const string MuteSound="MuteSound";
	public const string SoundVolumeString="SoundVolume";
	public const string EffectVolumeString="EffectVolume";
	public const string OpenMessagePushString="OpenMessagePush";
	public const string OpenFriendMessageString="OpenFriendMessage";
	public const string OpenHpRestoreMessageString="OpenHpRestoreMessage";

	//是否磁盘上有设置
	bool settingConfig;
	//开关声音
	bool isMute;
	//是否关闭广告 
	bool isCloseAds;
	//背景音乐音量
	float soundVolume;
	//音效音量 
	float effectVolume;
	//是否开启推送消息
	bool isOpenMessagePush;
	//是否开启好友请求消息 
	bool isOpenFriendMessage;
	//是否开启体力刷新推送 
	bool isOpenHpRestoreMessage;

	#region 属性
	public bool SettingConfig
	{
		get
		{
			return settingConfig;
		}
		set
		{
			// The incoming value is ignored, so the field and its stored key only ever become
			// true.
			settingConfig=true;			
			PlayerPrefsSetBool(SettingConfigString,true);

		}
	}

	public bool IsMute
	{
		get
		{
			return isMute;
		}
		set
		{
			GameSettingViewModel.PlayerPrefsSetBool(MuteSound,value);
			this.SettingConfig=true;
			PlayerPrefs.Save ();
			isMute = value;
		}
	}

	public bool IsCloseAds
	{
		get
		{
			return isCloseAds;
		}
		set
		{
			isCloseAds = value;
		}
	}

	public float SoundVolume
	{
		get
		{
			return soundVolume;
		}
		set
		{
			soundVolume = value;
			PlayerPrefs.SetFloat (SoundVolumeString, value);
			PlayerPrefs.Save ();
		}
	}

	public float EffectVolume
	{
		get
		{
			return effectVolume;
		}
		set
		{
			effectVolume = value;
			PlayerPrefs.SetFloat (EffectVolumeString, value);
			PlayerPrefs.Save ();
		}
	}

	public bool IsOpenMessagePush
	{
		get
		{
			return isOpenMessagePush;
		}
		set
		{
			isOpenMessagePush = value;
			PlayerPrefsSetBool (OpenMessagePushString, value);
		}
	}

	public bool IsOpenFriendMessage
	{
		get
		{
			return isOpenFriendMessage;
		}
		set
		{
			isOpenFriendMessage = value;
			PlayerPrefsSetBool (OpenFriendMessageString, value);
		}
	}

	public bool IsOpenHpRestoreMessage
	{
		get
		{
			return isOpenHpRestoreMessage;
		}
		set
		{
			isOpenHpRestoreMessage = value;
			PlayerPrefsSetBool (OpenHpRestoreMessageString, value);
		}
	}

	#endregion

	private GameSetting()
	{}


	/// <summary>
	/// The static field is created on the first read of Instance, and C# runs static initialization
	/// once, so every caller gets the same object.
	/// </summary>
	private class Nested
	{
		internal static readonly GameSetting instance = new GameSetting();
	}
	
	//当需要全局属性时，返回的实例
	public static GameSetting Instance
	{
		get
		{
			return Nested.instance;
		}
	}

	public void InitInstance()
	{
		// The field is read directly because the property setter would always store true.
		settingConfig=PlayerPrefsGetBool(SettingConfigString);

		// Both branches assign through the properties, so values are written back to PlayerPrefs.
		// For example, on a first run SoundVolume 0.7 is saved, and the IsMute setter marks the
		// flag true. The next launch therefore takes the loading branch.
		if (settingConfig) 
		{
			IsMute = PlayerPrefsGetBool (MuteSound);
			IsCloseAds = PlayerPrefsGetBool (CloseAdsString);
			SoundVolume = PlayerPrefs.GetFloat (SoundVolumeString);
			EffectVolume = PlayerPrefs.GetFloat (EffectVolumeString);
			IsOpenMessagePush = PlayerPrefsGetBool (OpenMessagePushString);
			IsOpenFriendMessage = PlayerPrefsGetBool (OpenFriendMessageString);
			IsOpenHpRestoreMessage = PlayerPrefsGetBool (OpenHpRestoreMessageString);
		}
		else 
		{
			IsMute = false;
			IsCloseAds = false;
			SoundVolume = 0.7f;
			EffectVolume = 0.7f;
			IsOpenMessagePush = true;
			IsOpenFriendMessage = true;
			IsOpenHpRestoreMessage = true;
		}
	}

	public static void PlayerPrefsSetBool(string name,bool value)
	{
		// PlayerPrefs has no boolean type, so true is stored as 1 and false as 0.
		PlayerPrefs.SetInt (name, value ? 1 : 0);
		PlayerPrefs.Save ();
	}
	
	public static bool PlayerPrefsGetBool(string name)
	{
		// A missing key reads as 0 and loads as false. Any nonzero int counts as true.
		return PlayerPrefs.GetInt (name) == 0 ? false : true;
	}
}
