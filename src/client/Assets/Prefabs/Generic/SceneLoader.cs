/*
 * Runs the loading screen: on Start it picks a random tip and tip picture, registers itself with
 * the binding manager as the SceneLoader source, and starts loading the scene named in the game
 * data without activating it. Update then feeds load progress into the bound Progress value and
 * lets the scene activate once loading reaches 0.9, either by itself when sceneActivation is set
 * or later through ActivateScene.
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;


public class SceneLoader : BindableMonoBehaviour
{
    private AsyncOperation async = null;
    private bool almostDone = false;
    private float progress;
    private string tipsText;
    private int tipsPictureIndex;
    public int tipsPictureCount = 4;



    /// <summary>
    /// Added to raw load progress so the bar runs ahead of it; the clamp in Update keeps the result
    /// from shrinking or passing 1.
    /// </summary>
    public float offset = 0.1f;

    public bool sceneActivation = true;

    public int TipsPictureIndex
    {
        get { return tipsPictureIndex; }
        set { SetProperty(ref tipsPictureIndex, value, "TipsPictureIndex"); }
    }

    public string TipsText
    {
        get { return tipsText; }
        set { SetProperty(ref tipsText, value, "TipsText"); }
    }

    public float Progress
    {
        get { return progress; }
        set { SetProperty(ref progress, value, "Progress"); }
    }

    public bool AlmostDone
    {
        get { return almostDone; }
    }

    void Awake()
    {
        // Written to the field, bypassing the Progress setter.
        progress = 0.01f;
        Time.timeScale = 1.0f;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void Start()
    {
        // load next scene
        GameDataManager gameData = GameDataManager.GetInstance();
        if (gameData && !string.IsNullOrEmpty(gameData.nextSceneName))
        {
            LoadScene(gameData.nextSceneName);
        }
        //随机生成tips 头和内容
        var data = ClientDataLoader.Instance.LoadLoadTips();
        if (data.Count > 0)
        {
            // Picks from entries 1 to Count - 1, so entry 0 is never shown.
            int tipsIndex = UnityEngine.Random.Range(1, data.Count);
            TipsText = data[tipsIndex].tipsText;
        }
        TipsPictureIndex = UnityEngine.Random.Range(0, tipsPictureCount);

        BindingManager bindingMgr = BindingManager.Instance;
        bindingMgr.AddSource(this, "SceneLoader");
    }

    void OnDestroy()
    {
        BindingManager bindingMgr = BindingManager.Instance;
        bindingMgr.RemoveSource(this);
    }

    void Update()
    {
        if (async == null)
            return;

        // Example: raw 0.5 plus offset 0.1 shows 0.6, but a Progress already at 0.7 stays at 0.7.
        Progress = Mathf.Clamp(async.progress + offset, Progress, 1.0f);
        // Unity holds async progress at 0.9 while allowSceneActivation is false, so that value
        // marks a loaded but not yet active scene.
        almostDone = (async.progress >= 0.9f);

        if (almostDone && sceneActivation)
        {
            async.allowSceneActivation = true;
            Progress = 1.0f;
        }

        if (async.isDone)
        {
            // Clearing async ends further Update work and makes ActivateScene log and return.
            async = null;
        }
    }

    IEnumerator DoLoadScene(string sceneName)
    {
        Progress = 0.0f;
        // Wait a frame so every Awake and Start method is called

        yield return new WaitForEndOfFrame();

        Application.backgroundLoadingPriority = ThreadPriority.High;
        async = SceneManager.LoadSceneAsync(sceneName);
        // Held back so that Update or ActivateScene decides when the new scene replaces this one.
        async.allowSceneActivation = false;
        yield return async;
    }

    void LoadScene(string sceneName)
    {
        StartCoroutine(DoLoadScene(sceneName));
    }


    public void ActivateScene()
    {
        if (async == null)
        {
            Debug.Log("Null async object");
            return;
        }

        async.allowSceneActivation = true;
    }
}
