/*
 * Loads the MainMenu scene asynchronously and publishes the load progress as the bindable source
 * "StartLogin", so UI can display it.
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartLogin : BindableMonoBehaviour
{
    private const string BindName = "StartLogin";

    private float progress;
    public float Progress
    {
        get => this.progress;
        set => SetProperty(ref this.progress, value, nameof(Progress));
    }

    private AsyncOperation async;

    private void Start()
    {
        this.Progress = 0.1f;
        this.async = SceneManager.LoadSceneAsync("MainMenu");

        InitializeCommand();
        BindUtility.AddSource(this, BindName);
    }

    private void OnDestroy()
    {
        BindUtility.RemoveSource(this);
    }

    private void Update()
    {
        // The 0.1 offset keeps the value at or above its starting 0.1, and clamping caps it at 1;
        // a raw progress of 0.9 gives 1.0.
        this.Progress = (this.async != null) ? Mathf.Clamp01(this.async.progress + 0.1f) : 0;
    }

    private void InitializeCommand()
    {
        
    }
}
