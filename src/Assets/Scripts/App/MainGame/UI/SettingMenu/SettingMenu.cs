/*
 * Bindable settings menu that exposes music and effects volume, a sound toggle and a user name.
 * Start creates the step commands, which can run only while EnableSound is true, and registers
 * this component with BindingManager as "SettingMenu"; OnDestroy removes it. Each step moves a
 * volume by volumeStep and clamps the result to the 0..1 range.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.IxvoVia;

public class SettingMenu : BindableMonoBehaviour
{
    public float volumeStep = 0.1f;

    /// <summary>
    /// Public, so it is serialized. Writing this field directly raises no change notification,
    /// unlike writing through MusicVolume.
    /// </summary>
    public float musicVolume = 0;
    private ICommand musicVolumeIncrease;
    private ICommand musicVolumeDecrease;

    public float effectsVolume = 0;
    private ICommand effectsVolumeIncrease;
    private ICommand effectsVolumeDecrease;

    public bool enableSound = true;
    public string userName;

    private ICommand backCommand;

    public float MusicVolume
    {
        get { return musicVolume; }
        set { SetProperty(ref this.musicVolume, value, "MusicVolume"); }
    }

    public float EffectsVolume
    {
        get { return effectsVolume; }
        set { SetProperty(ref this.effectsVolume, value, "EffectsVolume"); }
    }

    public bool EnableSound
    {
        get { return enableSound; }
        set { SetProperty(ref this.enableSound, value, "EnableSound"); }
    }

    public string UserName
    {
        get { return userName; }
        set { SetProperty(ref this.userName, value, "UserName"); }
    }

    public ICommand MusicVolumeIncrease
    {
        get { return musicVolumeIncrease; }
        set { SetProperty(ref this.musicVolumeIncrease, value, "MusicVolumeIncrease"); }
    }

    public ICommand MusicVolumeDecrease
    {
        get { return musicVolumeDecrease; }
        set { SetProperty(ref this.musicVolumeDecrease, value, "MusicVolumeDecrease"); }
    }

    public ICommand EffectsVolumeIncrease
    {
        get { return effectsVolumeIncrease; }
        set { SetProperty(ref this.effectsVolumeIncrease, value, "EffectsVolumeIncrease"); }
    }

    public ICommand EffectsVolumeDecrease
    {
        get { return effectsVolumeDecrease; }
        set { SetProperty(ref this.effectsVolumeDecrease, value, "EffectsVolumeDecrease"); }
    }

    public ICommand BackCommand
    {
        get { return backCommand; }
        set { SetProperty(ref this.backCommand, value, "BackCommand"); }
    }

    private void Start()
    {
        // The commands are created in Start rather than at field initialization, so anything that
        // reads them earlier sees null.
        MusicVolumeIncrease = new RelayCommand(IncreaseMusicVolume, () => { return EnableSound; });
        MusicVolumeDecrease = new RelayCommand(DecreaseMusicVolume, () => { return EnableSound; });
        EffectsVolumeIncrease = new RelayCommand(IncreaseEffectsVolume, () => { return EnableSound; });
        EffectsVolumeDecrease = new RelayCommand(DecreaseEffectsVolume, () => { return EnableSound; });
        BackCommand = new RelayCommand(OnBackCommand, null);

        BindingManager bindingManager = BindingManager.Instance;
        // Registered after the commands are assigned, so the commands already exist when the
        // source is added.
        bindingManager.AddSource(this, "SettingMenu");
    }

    private void OnDestroy()
    {
        BindingManager bindingManager = BindingManager.Instance;
        // Skips removal when no BindingManager instance is left.
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(this);
        }
    }

    public void OnBackCommand()
    {
        ScreenManager.Instance.ExitCurrentMenu();
    }

    public void IncreaseMusicVolume()
    {
        // Example with volumeStep 0.1: a volume of 0.95 goes to 1.0, not 1.05, and a step of 0
        // leaves the value unchanged. Repeated float steps can build up small errors such as
        // 0.3000001.
        MusicVolume = Mathf.Clamp01(musicVolume + volumeStep);
    }

    public void DecreaseMusicVolume()
    {
        // Clamp01 keeps the floor at 0, so 0.05 minus 0.1 gives 0.
        MusicVolume = Mathf.Clamp01(musicVolume - volumeStep);
    }

    public void IncreaseEffectsVolume()
    {
        EffectsVolume = Mathf.Clamp01(effectsVolume + volumeStep);
    }

    public void DecreaseEffectsVolume()
    {
        EffectsVolume = Mathf.Clamp01(effectsVolume - volumeStep);
    }
}
