/*
 * View model for the settings box. The sound switch is stored in PlayerPrefs as an int, 1 or 0,
 * with the flag SettingConfig recording that a choice has been saved. On start, LoadData reads the
 * stored choice when that flag is set and otherwise turns sound on. A change to SoundSwitch is
 * passed to the audio manager, saved and marks the flag. The commands open the player info,
 * about-us and redeem-code boxes or close boxes, each playing a click sound first.
 */
using UnityEngine;
using Gravity.DataBinding;
using System;
using Gravity.IxvoVia;
using Gravity.Platform;

public class GameSettingViewModel : BindableMonoBehaviour
{
    private const string GameSettingViewModelString = "GameSettingViewModel";
    public const string SettingConfigString = "SettingConfig";
    public const string SoundSwitchString = "SoundSwitch";

    private bool audioEnable;
    public bool AudioEnable
    {
        get { return audioEnable; }
        set { SetProperty(ref audioEnable, value, "AudioEnable"); }
    }

    private bool soundSwitch;
    public bool SoundSwitch
    {
        get { return soundSwitch; }
        set
        {
            // The side effects run only when SetProperty reports a change, so setting the current
            // value again does nothing.
            if (SetProperty(ref soundSwitch, value, SoundSwitchString))
            {
                if (GameAudioManager.GetInstance())
                {
                    GameAudioManager.GetInstance().SetSoundSwitch(value);
                }
                PlayerPrefsSetBool(SoundSwitchString, value);
                PlayerPrefs.Save();
                // Any saved sound choice marks the settings as configured, so the stored value is
                // read back on the next load.
                this.SettingConfig = true;
            }
        }
    }

    private bool canAdjustVolume;
    public bool CanAdjustVolume
    {
        get { return canAdjustVolume; }
        set { SetProperty(ref canAdjustVolume, value, "CanAdjustVolume"); }
    }

    private bool settingConfig;
    public bool SettingConfig
    {
        get { return settingConfig; }
        set
        {
            // The setter ignores value: any assignment sets the flag to true in memory and in
            // PlayerPrefs.
            settingConfig = true;
            PlayerPrefsSetBool(SettingConfigString, true);
        }
    }

    public string Version
    {
        get
        {
            return string.Format("{0}", GameDataSet.GetHintText("Version"), GameDataSet.Instance.GetPlatformTypeItems(PlatformType.Test));
        }
    }

    public string PlayerID
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg.UserID;
        }
    }

    public string AboutContext
    {
        get
        {
            // Falls back to the local about-text hint when the SDK's string is null or empty.
            if (string.IsNullOrEmpty(SDKManager.Instance.AboutString))
            {
                return GameDataSet.GetHintText("AboutContext");
            }
            return SDKManager.Instance.AboutString;
        }
    }

    public string ServiceText
    {
        get
        {
            return GameDataSet.GetHintText("Service_Content_TY_Key");
        }
    }

    public bool EnableRestoreBtn
    {
        get
        {
            return false;
        }
    }

    public bool IsEgame
    {
        get
        {
            return true;
        }
    }

    public bool IsUseExchageCode
    {
        get
        {
            return SDKManager.Instance.IsShowKey;
        }
    }
    
    public ICommand CloseCommand { get; private set; }
    public ICommand SwitchSoundCommand { get; private set; }
    public ICommand PlayerInfoCommand { get; private set; }
    public ICommand AboutUsCommand { get; private set; }
    public ICommand ExchangeCodeCommand { get; private set; }
    public ICommand CloseAboutUsCommand { get; private set; }
    public ICommand RestoreCommand { get; private set; }

    void Start()
    {
        PlayerInfoCommand = new RelayCommand(this.EnterPlayerInfoMessageBox);
        SwitchSoundCommand = new RelayCommand(this.SwitchSound);
        CloseCommand = new RelayCommand(this.ExitCurrentPanel);
        AboutUsCommand = new RelayCommand(EnterAboutUs);
        CloseAboutUsCommand = new RelayCommand(ExitAboutUs);
        ExchangeCodeCommand = new RelayCommand(EnterExchangeCode);
        RestoreCommand = new RelayCommand(Restore);

        BindUtility.AddSource(this, GameSettingViewModelString);

        LoadData();
    }

    void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    private void LoadData()
    {
        // Example of a first run: no key is stored, so the flag reads false and SoundSwitch is set
        // to true. That change reaches the setter, which turns sound on, writes 1 under
        // SoundSwitch and sets SettingConfig to 1.
        settingConfig = PlayerPrefsGetBool(SettingConfigString);
        if (settingConfig)
        {
            this.SoundSwitch = PlayerPrefsGetBool(SoundSwitchString);
        }
        else
        {
            this.SoundSwitch = true;
        }
    }

    private void EnterAboutUs()
    {
        PlayConfirmAudio();
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open(ScreenStates.AboutUsMessageBox, args);
    }

    private void EnterExchangeCode()
    {
        PlayConfirmAudio();
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open(ScreenStates.ExchangeCodeMessageBox, args);
    }

    private void Restore()
    {
    }

    private void ExitAboutUs()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close(ScreenStates.AboutUsMessageBox, true);
    }

    private void ExitCurrentPanel()
    {
        PlayExitAudio();
        MessageBoxManager.Instance.Close(ScreenStates.SettingMessageBox, true);
    }

    private void SwitchSound()
    {
        // The toggle goes through the property, so it is saved at once; the click sound plays
        // after the switch is applied.
        this.SoundSwitch = !this.SoundSwitch;

        PlayConfirmAudio();
    }

    private void EnterPlayerInfoMessageBox()
    {
        PlayConfirmAudio();
        MessageBoxManager.MessageBoxArgs args = new MessageBoxManager.MessageBoxArgs();
        MessageBoxManager.Instance.Open(ScreenStates.PlayerInfoMessageBox, args);
    }

    public static void PlayerPrefsSetBool(string name, bool value)
    {
        // Booleans are stored as 1 for true and 0 for false, and saved to disk immediately.
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool PlayerPrefsGetBool(string name)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset name reads as false.
        return PlayerPrefs.GetInt(name) != 0;
    }

    private void PlayConfirmAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Confirm_Click);
        }
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }
}
